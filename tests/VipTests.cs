/*
 * Follows a VIP car from arrival to departure. The VIP person walks the market's money path and
 * the reward is paid out along it. The second test empties the path so the whole reward is paid at
 * once.
 */
using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.People;
using Zaltanix.IdleMarket.VIP;
using Phase = Zaltanix.IdleMarket.Cars.CarMovementView.Phase;

namespace Zaltanix.IdleMarket.Tests
{
    public class VipTests : SceneTest
    {
        private VIPSystem VIPSystem => Container.Resolve<VIPSystem>();

        [Fact]
        public void VipWalksTheMoneyPathPaidPerPointThenBothLeave()
        {
            StartScene();
            CarVIPController car = Cars.CreateVipCar();
            car.EnterParking();
            // While a VIP car is in the scene, no other VIP car may spawn.
            Assert.False(Cars.CanSpawnVIPCar);

            Assert.True(RunUntil(() => car.Model.TravelPhase == Phase.ParkedInVipSlot));
            PeopleController vip = People.GetControllerFor(0);
            Assert.True(VIPSystem.IsVIPPerson(0));
            double reward = vip.GetValue();

            Assert.True(RunUntil(() => Market.Money > 0));
            Assert.Equal(PeopleModel.eStatus.VIP_PATH, StatusOf(vip));
            // After the first payment the money is expected to be a third of the reward, which
            // splits it evenly over the path's points.
            Assert.Equal(reward / 3, Market.Money, 6);

            // CanSpawnVIPCar turning true again marks the end. By then the full reward is paid,
            // the car is deleted and id 0 is no longer a VIP.
            Assert.True(RunUntil(() => Cars.CanSpawnVIPCar));
            Assert.Equal(reward, Market.Money, 6);
            Assert.True(IsDeleted(car));
            Assert.Null(People.GetControllerFor(0));
            Assert.False(VIPSystem.IsVIPPerson(0));
        }

        [Fact]
        public void VipWithNoMoneyPathIsPaidAtOnce()
        {
            StartScene();
            // With no points on the path, the test expects VIP_MONEY_REWARD in one payment and the
            // person heading back to parking.
            Market.View.VIPMoneyPath = new Transform[0];
            Cars.CreateVipCar().EnterParking();

            Assert.True(RunUntil(() => Market.Money > 0));
            Assert.Equal(VIPSystem.VIP_MONEY_REWARD, Market.Money);
            Assert.Equal(PeopleModel.eStatus.WAY_TO_PARKING, StatusOf(People.GetControllerFor(0)));
        }
    }
}
