using UnityEngine;
using Zaltanix.IdleMarket.Cars;

namespace Zaltanix.IdleMarket.Market
{
    /// <summary>
    /// The market's scene points and the car visuals it offers.
    /// </summary>
    public class MarketView : MonoBehaviour
    {
        public CarSystem.Visuals CarVisuals;
        public Transform[] WaitingPositions;
        public Transform[] CheckoutWaitingPositions;
        public Transform Exit;
        public Transform[] VIPGemsPath;
        public Transform[] VIPMoneyPath;
    }
}
