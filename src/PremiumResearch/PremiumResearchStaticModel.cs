/*
 * Holds a float bonus_per_level and a shop string as public fields.
 */
namespace Zaltanix.IdleMarket.PremiumResearch
{
	public class PremiumResearchStaticModel
	{
		public float bonus_per_level;
		public string shop;
	}
}
