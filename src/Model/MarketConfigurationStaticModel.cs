/*
 * Holds a per-instance client speed and one static waiting-zone time limit shared by every
 * instance.
 */
namespace Zaltanix.IdleMarket.Model
{
    public class MarketConfigurationStaticModel
    {
        public float clientSpeed = 4f;
        public static float maxTimeInWaitingZone = 20f;
    }
}
