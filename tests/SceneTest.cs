/*
 * Base class for the scene tests. StartScene builds the example MarketScene, runs its context and
 * steps one frame. After that, the properties resolve systems from the scene's container and the
 * helpers step frames until a condition holds or make cars and bus shoppers directly. xUnit calls
 * Dispose after each test, which clears the engine so the next test builds a fresh scene.
 */
using System;
using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.Example;
using Zaltanix.IdleMarket.Parking;
using Zaltanix.IdleMarket.People;
using Zenject;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Zaltanix.IdleMarket.Tests
{
    /// <summary>
    /// Builds the example's scene, joined by the installer, and runs its frames; the scene is
    /// unloaded after each test.
    /// </summary>
    public abstract class SceneTest : IDisposable
    {
        /// <summary>
        /// Null until StartScene runs, so none of the properties below can be used before it.
        /// </summary>
        protected MarketScene Scene;

        protected DiContainer Container => Scene.Context.Container;
        protected MarketSystem Market => Container.Resolve<MarketSystem>();
        protected CarSystem Cars => Container.Resolve<CarSystem>();
        protected PeopleSystem People => Container.Resolve<PeopleSystem>();
        protected ParkingController Parking => Market.parkingController;

        /// <summary>
        /// Without spawning, the test makes every car and shopper itself.
        /// </summary>
        protected void StartScene(int slots = 2, int underground = 1, int queue = 1, bool spawning = false)
        {
            MarketOptions options = new MarketOptions { Slots = slots, Underground = underground, Queue = queue, Seed = 3 };
            if (!spawning)
                options.CarSpawnInterval = options.BusSpawnInterval = options.VipSpawnInterval = float.MaxValue;
            Scene = MarketScene.Build(options);
            Scene.Context.Run();
            // One frame is stepped after Run so test code starts after the scene's first update.
            Scene.Step(Program.FrameTime);
        }

        /// <summary>
        /// Steps fixed frames until done holds or the simulated time runs out. It returns done once
        /// more, so a condition met on the last frame still counts and a timeout gives false.
        /// </summary>
        protected bool RunUntil(Func<bool> done, float seconds = 200f)
        {
            for (float time = 0f; time < seconds && !done(); time += Program.FrameTime)
                Scene.Step(Program.FrameTime);
            return done();
        }

        protected void Run(float seconds)
        {
            // The condition never holds, so this always steps through the whole time.
            RunUntil(() => false, seconds);
        }

        protected CarController NewCar()
        {
            CarController car = Cars.CreateNormalCar();
            car.EnterParking();
            return car;
        }

        protected PeopleController NewBusShopper()
        {
            PeopleController shopper = People.CreateNormalClient();
            // Starts the shopper at the parking controller's bus stop rather than from a car.
            shopper.StartFromBus(Parking.BusStopPoint);
            return shopper;
        }

        /// <summary>
        /// A deleted car's view is back in the pool, inactive.
        /// </summary>
        protected static bool IsDeleted(CarController car)
        {
            // The view's game object is checked with activeSelf, so a car counts as deleted once
            // it is deactivated.
            return !car.Model.Owner.gameObject.activeSelf;
        }

        protected static PeopleModel.eStatus StatusOf(PeopleController shopper)
        {
            return shopper.GetModel().status;
        }

        public void Dispose()
        {
            Engine.Clear();
        }
    }
}
