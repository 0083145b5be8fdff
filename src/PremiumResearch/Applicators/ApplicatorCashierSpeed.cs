/*
 * Raises the cashier speed multiplier linearly with level; level 3 at 0.1 per level gives 1.3.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorCashierSpeed : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.cashierSpeedMutliplier = 1 + dynamicModel.level * staticModel.bonus_per_level;
		}
	}
}
