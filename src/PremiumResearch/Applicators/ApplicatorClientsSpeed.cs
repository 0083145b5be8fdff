/*
 * Sets the people speed multiplier to one plus level times bonus; level 2 at 0.25 gives 1.5.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorClientsSpeed : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.peopleSpeedMultiplier = 1 + dynamicModel.level * staticModel.bonus_per_level;
		}
	}
}
