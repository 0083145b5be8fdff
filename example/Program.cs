using System;
using System.Linq;
using UnityEngine;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.People;

namespace Zaltanix.IdleMarket.Example
{
    /// <summary>
    /// Runs the market scene for a while and prints its state every 10 seconds.
    /// </summary>
    public static class Program
    {
        public const float FrameTime = 0.05f;
        private const int FramesPerReport = 200;

        public static void Main(string[] args)
        {
            MarketOptions options = MarketOptions.Parse(args);
            MarketScene scene = MarketScene.Build(options);
            scene.Context.Run();
            MarketSystem market = scene.Context.Container.Resolve<MarketSystem>();
            PeopleSystem people = scene.Context.Container.Resolve<PeopleSystem>();

            int frames = (int)Math.Round(options.Seconds / FrameTime);
            for (int frame = 1; frame <= frames; frame++)
            {
                scene.Step(FrameTime);
                if (frame % FramesPerReport != 0)
                    continue;

                string cars = string.Join(" ", UnityEngine.Object.FindObjectsOfType<CarMovementView>()
                    .GroupBy(car => car.TravelPhase).OrderBy(group => group.Key)
                    .Select(group => group.Key + ":" + group.Count()));
                Console.WriteLine($"t={Time.time:0}s money={market.Money:0} cars[{cars}] purchasing={people.PeoplePurchasingCount} " +
                    $"value={people.GetTotalAccumulatedValue():0} door={(scene.Door.IsOpen ? "open" : "shut")}");
            }
            Engine.Clear();
        }
    }
}
