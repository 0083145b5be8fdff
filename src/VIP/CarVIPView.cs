using Zaltanix.IdleMarket.Cars;

namespace Zaltanix.IdleMarket.VIP
{
    /// <summary>
    /// A VIP car parks in the VIP slot only, and leaves from it.
    /// </summary>
    public class CarVIPView : CarView
    {
        protected override bool TryToEnterParking()
        {
            goingToParking = true;
            model.parkingSlotIndex = _marketSystem.parkingController.VipSlotIndex;
            _car.GoToVipParkingSlot(OnCarParkInFinished);
            return true;
        }

        public override void ExitParking()
        {
            hasArrivedToZone = false;
            if (model.TravelPhase == CarMovementView.Phase.ParkedInVipSlot)
                _car.LeaveParkingFromVipSlot(OnLeaveParkingFinished);
        }
    }
}
