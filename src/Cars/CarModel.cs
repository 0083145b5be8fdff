using Zaltanix.IdleMarket.Parking;

namespace Zaltanix.IdleMarket.Cars
{
    /// <summary>
    /// State of one car, shared by its controller and views.
    /// </summary>
    public class CarModel
    {
        public int id;
        public CarMovementView.Phase TravelPhase;
        public CarView Owner;
        public ParkingSlot UsedSlot;
        public int QueueSlotIndex;
        /// <summary>
        /// -2 until a place is chosen (and for queue or drive-by), -1 underground, else the
        /// slot's global index.
        /// </summary>
        public int parkingSlotIndex = -2;
        public int undergroundParkingSlotIndex;
        public bool IsParkedFacingLeft;
        public bool IsParkedFacingRight;

        public bool IsParkingSlotUnderground => parkingSlotIndex == -1;
        public bool HasParkingSlot => parkingSlotIndex >= -1;

        public CarModel(int id)
        {
            this.id = id;
        }
    }
}
