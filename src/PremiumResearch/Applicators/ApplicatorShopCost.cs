/*
 * Sets the cost multiplier of this research's shop to one minus level times bonus, leaving other
 * shops unchanged.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorShopCost : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.shopCostMultiplier[staticModel.shop] = 1 - dynamicModel.level * staticModel.bonus_per_level;
		}
	}
}
