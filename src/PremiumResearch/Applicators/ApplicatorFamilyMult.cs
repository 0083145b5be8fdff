/*
 * Sets the two-people probability to bonus times level; level 3 at 0.1 gives 0.3, and level 0
 * gives 0.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorFamilyMult : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.probailityTwoPeopleInside = staticModel.bonus_per_level * dynamicModel.level;
		}
	}
}
