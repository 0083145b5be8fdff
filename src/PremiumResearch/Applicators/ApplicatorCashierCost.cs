/*
 * Lowers the cashier cost multiplier linearly with level; level 4 at 0.05 per level gives 0.8.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorCashierCost : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.cashierCostMultiplier = 1 - dynamicModel.level * staticModel.bonus_per_level;
		}
	}
}
