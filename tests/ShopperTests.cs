/*
 * Drives single shoppers through the example scene and checks how they move between statuses. The
 * tests cover a zone visit and its price, paying at the checkout, timing out in a waiting zone,
 * walking off the map, and calls made outside the normal flow. They also cover id assignment after
 * saved shoppers are loaded and what happens at the people limit. Most tests create shoppers
 * themselves and step frames until a status or a deletion is seen.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Generators;
using Zaltanix.IdleMarket.Model;
using Zaltanix.IdleMarket.People;

namespace Zaltanix.IdleMarket.Tests
{
    public class ShopperTests : SceneTest
    {
        /// <summary>
        /// Zone numbers as passed to HasVisited and MarkHasVisited.
        /// </summary>
        private const int Bakery = 1;
        private const int Fruit = 2;

        [Fact]
        public void ZoneVisitAddsThePriceAndMarksTheZoneOnce()
        {
            StartScene();
            PeopleController shopper = NewBusShopper();

            Assert.True(RunUntil(() => shopper.GetZonesVisited() == 1));
            // The first visit is expected to be the bakery, adding its price of 10 to the
            // shopper's value.
            Assert.Equal(10, shopper.GetValue());
            Assert.True(shopper.HasVisited(Bakery));
            Assert.False(shopper.HasVisited(Fruit));

            // Marking the same zone twice must still leave it visited, and must not clear the
            // bakery mark set earlier.
            shopper.MarkHasVisited(Fruit);
            shopper.MarkHasVisited(Fruit);
            Assert.True(shopper.HasVisited(Fruit));
            Assert.True(shopper.HasVisited(Bakery));
        }

        [Fact]
        public void ShopperPaysAtTheCheckoutAndLeavesWithItsCar()
        {
            // One slot with no underground or queue places gives a single car and a single
            // shopper.
            StartScene(slots: 1, underground: 0, queue: 0);
            CarController car = NewCar();

            Assert.True(RunUntil(() => IsDeleted(car)));
            Assert.Equal(25, Market.Money);
            Assert.Null(People.GetControllerFor(0));
            Assert.Empty(Market.GetPeopleList());
            // A free slot being returned shows the leaving car gave its slot back.
            Assert.NotNull(Parking.GetRandomAvailableParkingSlot());
        }

        [Fact]
        public void WaitingTooLongSendsTheShopperOutAngryOrToTheCheckout()
        {
            float maxTime = MarketConfigurationStaticModel.maxTimeInWaitingZone;
            // This static limit is shared by every scene, so it is restored in finally even if an
            // assertion fails.
            MarketConfigurationStaticModel.maxTimeInWaitingZone = 3f;
            try
            {
                StartScene();
                // With the fruit zone switched off, the first shopper gets the bakery. The second
                // never gets a zone, times out and leaves angry. The first then times out waiting
                // for fruit and goes to the checkout.
                Object.FindObjectsOfType<GeneratorController>().Single(zone => zone.Shop == "fruit").gameObject.SetActive(false);
                PeopleController served = NewBusShopper();
                PeopleController unserved = NewBusShopper();

                Assert.True(RunUntil(() => StatusOf(unserved) == PeopleModel.eStatus.WAY_TO_PARKING));
                Assert.Equal(0, unserved.GetZonesVisited());
                Assert.True(Child(unserved.VisualObject, "AngryFx").GetComponent<ParticleSystem>().isPlaying);

                Assert.True(RunUntil(() => StatusOf(served) == PeopleModel.eStatus.WAY_TO_CHECKOUT));
                Assert.Equal(1, served.GetZonesVisited());
            }
            finally
            {
                MarketConfigurationStaticModel.maxTimeInWaitingZone = maxTime;
            }
        }

        [Fact]
        public void BusShopperWalksOutOfTheMapAndIsDeleted()
        {
            StartScene();
            PeopleController shopper = NewBusShopper();
            Transform man = shopper.VisualObject.transform;

            Assert.True(RunUntil(() => People.GetControllerFor(0) == null));
            Assert.Equal(25, Market.Money);
            // The shopper's view is expected to end exactly on the last point of the path out of
            // the map.
            Assert.Equal(Parking.CreatePathFromMarketToOutOfMap().Last(), man.position);
        }

        [Fact]
        public void ShopperCallsOutsideTheMainFlow()
        {
            StartScene();
            PeopleController shopper = People.CreateNormalClient();
            // EnterParking only sets the PARKING status, and the shopper does not count as
            // purchasing.
            shopper.EnterParking();
            Assert.Equal(PeopleModel.eStatus.PARKING, StatusOf(shopper));
            Assert.False(shopper.IsPurchasingInMarket);

            // ExitFromZone sets WAITING even though the shopper was never in a zone.
            shopper.ExitFromZone();
            Assert.Equal(PeopleModel.eStatus.WAITING, StatusOf(shopper));

            // The extra time lengthens this wait only.
            shopper.SetExtraTimeInWaitingZone(5f);
            // After the limit plus 2 seconds the 5 extra seconds keep it waiting. It must leave
            // within 4 more seconds, which passes the limit plus 5, and the extra time is then
            // reset to 0.
            Run(MarketConfigurationStaticModel.maxTimeInWaitingZone + 2f);
            Assert.Equal(PeopleModel.eStatus.WAITING, StatusOf(shopper));
            Assert.True(RunUntil(() => StatusOf(shopper) != PeopleModel.eStatus.WAITING, 4f));
            Assert.Equal(0f, shopper.GetModel().extraTimeForNextWaitInZone);
        }

        [Fact]
        public void ANewClientAfterLoadingSavedShoppersTakesAFreeId()
        {
            StartScene();
            Market.GetPeopleList().Add(new PeopleModel { id = 0 });
            Market.GetPeopleList().Add(new PeopleModel { id = 1 });
            // Init is run again after two saved models with ids 0 and 1 are added. The next client
            // must take id 2, and id 0 must get a controller.
            People.Init();

            Assert.Equal(2, People.CreateNormalClient().GetModel().id);
            Assert.NotNull(People.GetControllerFor(0));
        }

        [Fact]
        public void AtThePeopleLimitNoShopperIsMadeAndTheCarLeaves()
        {
            StartScene();
            // Creates clients until CreateNormalClient returns null, which marks the limit.
            while (People.CreateNormalClient() != null)
            {
            }
            Assert.Null(People.CreateNormalClient());

            CarController car = NewCar();
            // No shopper can be made for the car, so it is expected to leave within 60 seconds
            // with nobody purchasing.
            Assert.True(RunUntil(() => IsDeleted(car), 60f));
            Assert.Equal(0, People.PeoplePurchasingCount);
        }

        /// <summary>
        /// Looks only at direct children and returns the first match by name, or null if none
        /// matches.
        /// </summary>
        private static GameObject Child(GameObject parent, string name)
        {
            for (int i = 0; i < parent.transform.childCount; i++)
                if (parent.transform.GetChild(i).name == name)
                    return parent.transform.GetChild(i).gameObject;
            return null;
        }
    }
}
