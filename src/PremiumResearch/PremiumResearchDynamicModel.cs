/*
 * Holds a single mutable integer level, starting at zero.
 */
namespace Zaltanix.IdleMarket.PremiumResearch
{
	public class PremiumResearchDynamicModel
	{
		public int level;
	}
}
