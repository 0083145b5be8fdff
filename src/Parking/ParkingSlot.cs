using UnityEngine;

namespace Zaltanix.IdleMarket.Parking
{
    /// <summary>
    /// A surface parking place: the car stops on the road beside it and parks into it.
    /// </summary>
    public class ParkingSlot : MonoBehaviour
    {
        public int GlobalIndex;
        public Transform ParkedPoint;
        public Transform RoadPoint;
    }
}
