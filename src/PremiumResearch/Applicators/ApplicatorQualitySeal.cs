/*
 * Turns the quality seal on whenever applied; the level and bonus are not read.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorQualitySeal : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.qualitySeal = true;
		}
	}
}
