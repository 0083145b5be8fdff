/*
 * Scene tests for the car and parking flow, built on the SceneTest base. Each test calls
 * StartScene with a count of surface slots, and in most tests also underground and queue places.
 * It then adds cars with NewCar and advances the scene with Run or RunUntil until a car or shopper
 * reaches the expected state. Assertions read each car model's travel phase and slot indices,
 * positions from Parking, and the People and Market lists. Vector3 and double values are compared
 * with Assert.Equal, which goes through the exact Equals rather than Vector3's tolerant ==, so
 * those values must match exactly.
 */
using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.People;
using Phase = Zaltanix.IdleMarket.Cars.CarMovementView.Phase;

namespace Zaltanix.IdleMarket.Tests
{
    public class CarTests : SceneTest
    {
        [Fact]
        public void CarParksOnAFreeSlotAndItsShopperWalksIntoTheMarket()
        {
            StartScene(slots: 2);
            CarController car = NewCar();

            Assert.True(RunUntil(() => car.IsCarParked));
            Assert.Equal(Phase.Parked, car.Model.TravelPhase);
            // The model's UsedSlot must be the very slot Parking returns for the model's slot
            // index.
            Assert.Equal(car.Model.UsedSlot, Parking.GetSlot(car.Model.parkingSlotIndex));

            PeopleController shopper = People.GetControllerFor(0);
            // Shopper id 0 is taken as the one this lone car brought; it must start at its slot's
            // man position before walking in.
            Assert.Equal(Parking.GetSlotStartManPosition(car.Model.parkingSlotIndex), shopper.WorldPosition);
            Assert.True(RunUntil(() => shopper.IsPurchasingInMarket));
            Assert.Contains(shopper.GetModel(), Market.GetPeopleList());

            // Walking inside, the shopper's animator gets its walking speed.
            Animator animator = shopper.VisualObject.GetComponent<Animator>();
            // GetFloat is compared with exact float equality, so the animator must hold exactly 4.
            Assert.True(RunUntil(() => animator.GetFloat("velocity") == 4f, 5f));
        }

        [Fact]
        public void CarParksUndergroundWhenTheSurfaceIsFull()
        {
            // One surface slot, one underground place and no queue: once the first car holds
            // surface index 0, the second can only go underground.
            StartScene(slots: 1, underground: 1, queue: 0);
            CarController surface = NewCar();
            CarController underground = NewCar();

            Assert.True(RunUntil(() => underground.Model.TravelPhase == Phase.ParkedUnderground));
            Assert.True(underground.Model.IsParkingSlotUnderground);
            Assert.Equal(0, surface.Model.parkingSlotIndex);

            PeopleController shopper = People.GetControllerFor(0);
            // Here shopper id 0 must stand at the underground start position, so it belongs to the
            // underground car.
            Assert.Equal(Parking.GetUndergroundStartManPosition(), shopper.WorldPosition);
            Assert.True(RunUntil(() => shopper.IsPurchasingInMarket));
        }

        [Fact]
        public void QueuedCarsWaitMoveUpAndParkWhenAPlaceFrees()
        {
            // Four cars against one slot, one underground place and two queue places: the last two
            // must wait in queue places 0 and 1.
            StartScene(slots: 1, underground: 1, queue: 2);
            CarController surface = NewCar();
            CarController underground = NewCar();
            CarController first = NewCar();
            CarController second = NewCar();

            Assert.True(RunUntil(() => surface.IsCarParked && underground.IsCarParked &&
                second.Model.TravelPhase == Phase.WaitingOnParkingQueue));
            Assert.Equal(0, first.Model.QueueSlotIndex);
            Assert.Equal(1, second.Model.QueueSlotIndex);

            // The underground car's shopper is back: the first queued car takes its place, the
            // second moves up and stays in the queue.
            underground.OnePeopleReturned();
            Assert.True(RunUntil(() => first.Model.TravelPhase == Phase.ParkedUnderground));
            Assert.Equal(Phase.WaitingOnParkingQueue, second.Model.TravelPhase);
            Assert.Equal(0, second.Model.QueueSlotIndex);

            // Freeing the surface slot lets the remaining queued car park there, leaving the queue
            // empty.
            surface.OnePeopleReturned();
            Assert.True(RunUntil(() => second.Model.TravelPhase == Phase.Parked));
            Assert.False(Parking.HasCarsInQueue);
        }

        [Fact]
        public void CarDrivesByWhenEverythingIsFullAndIsDeleted()
        {
            StartScene(slots: 1, underground: 0, queue: 0);
            NewCar();
            CarController passing = NewCar();

            // Checked before any frame runs: with nowhere to park, the second car must already be
            // driving by as NewCar returns.
            Assert.Equal(Phase.DrivingBy, passing.Model.TravelPhase);
            Assert.True(RunUntil(() => IsDeleted(passing)));
            // The test expects slot index -2 for a car that drove by, with its view left exactly
            // at the parking exit's final point.
            Assert.Equal(-2, passing.Model.parkingSlotIndex);
            Assert.Equal(Parking.ParkingExitFinalPoint, passing.Model.Owner.VisualWorldPoint);
        }

        [Fact]
        public void ParkAllCarsSnapsTravellingCarsAndDeleteAllEmptiesTheCounts()
        {
            StartScene(slots: 2, underground: 1, queue: 1);
            CarController[] cars = { NewCar(), NewCar(), NewCar() };
            // Two slots plus one underground place hold all three cars, so after Run(1f)
            // ParkAllCars must count 3 parked, with the third one underground.
            Run(1f);

            Cars.ParkAllCars();
            Assert.Equal(3, Cars.CarsParkedCount);
            Assert.Equal(Phase.ParkedUnderground, cars[2].Model.TravelPhase);
            // A car placed by ParkAllCars must sit exactly on its slot's road point.
            Assert.Equal(cars[0].Model.UsedSlot.RoadPoint.position, cars[0].Model.Owner.VisualWorldPoint);

            Assert.True(RunUntil(() => People.PeoplePurchasingCount == 3 && People.GetTotalAccumulatedValue() > 0));
            // Shopper ids 0 to 2 cover the three cars, and their summed values must equal the
            // reported total exactly.
            double value = 0;
            for (int id = 0; id < 3; id++)
                value += People.GetValueFor(id);
            Assert.Equal(value, People.GetTotalAccumulatedValue());

            // After both deletions and Run(5f), both counts and the total must be 0, and every car
            // must be deleted.
            Cars.DeleteAll();
            People.DeleteAll();
            Run(5f);
            Assert.Equal(0, Cars.CarsParkedCount);
            Assert.Equal(0, People.PeoplePurchasingCount);
            Assert.Equal(0, People.GetTotalAccumulatedValue());
            Assert.All(cars, car => Assert.True(IsDeleted(car)));
        }

        [Fact]
        public void ClickReachesTheCarViewAndCarsParkToTheSideOfTheirSlot()
        {
            StartScene(slots: 2);
            CarController[] cars = { NewCar(), NewCar() };
            CarView clicked = null;
            // OnClicked is replaced with a capture, so the test sees which view the click reports.
            cars[0].Model.Owner.OnClicked = view => clicked = view;

            // The click goes to the first child of the car's visual object, not to the object
            // itself; SendMessage calls OnMouseDown on every component of that child, and the car
            // view must still receive it.
            cars[0].Model.Owner.VisualObject.transform.GetChild(0).gameObject.SendMessage("OnMouseDown");
            Assert.Same(cars[0].Model.Owner, clicked);

            Assert.True(RunUntil(() => Cars.CarsParkedCount == 2));
            foreach (CarController car in cars)
            {
                // Even slots lie right of the lane, odd ones left.
                bool right = car.Model.parkingSlotIndex % 2 == 0;
                // Each car must face exactly one side, matching its index's parity.
                Assert.Equal(right, car.Model.IsParkedFacingRight);
                Assert.Equal(!right, car.Model.IsParkedFacingLeft);
            }
        }
    }
}
