/*
 * Makes the general manager available in the runtime model whenever applied, whatever the level or
 * bonus.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
    public class ApplicatorGeneralManager : ApplicatorBase
    {
        public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
        {
            _model.generalManagerAvaiable = true;
        }
    }
}
