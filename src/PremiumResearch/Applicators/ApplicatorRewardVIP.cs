/*
 * Sets the VIP reward multiplier to one plus level times bonus; level 5 at 0.1 gives 1.5.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorRewardVIP : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.rewardVipMultiplier = 1 + dynamicModel.level * staticModel.bonus_per_level;
		}
	}
}
