/*
 * Sets the salary reduction to one minus level times bonus; level 2 at 0.1 gives 0.8.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorSalaryCost : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.salaryReduction = 1 - dynamicModel.level * staticModel.bonus_per_level;
		}
	}
}
