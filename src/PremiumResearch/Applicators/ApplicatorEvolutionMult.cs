/*
 * Sets the evolution multiplier to one plus level times bonus, so level 0 leaves it at 1.
 */
namespace Zaltanix.IdleMarket.PremiumResearch.Applicators
{
	public class ApplicatorEvolutionMult : ApplicatorBase
	{
		public override void Apply(PremiumResearchDynamicModel dynamicModel, PremiumResearchStaticModel staticModel)
		{
			_model.evolutionMultiplier = 1 + dynamicModel.level * staticModel.bonus_per_level;
		}
	}
}
