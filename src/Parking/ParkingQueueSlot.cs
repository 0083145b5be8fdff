using UnityEngine;
using Zaltanix.IdleMarket.Cars;

namespace Zaltanix.IdleMarket.Parking
{
    /// <summary>
    /// A place in the entry queue, held by at most one waiting car.
    /// </summary>
    public class ParkingQueueSlot : MonoBehaviour
    {
        public Vector3 Position => transform.position;

        public CarMovementView Car { get; set; }
    }
}
