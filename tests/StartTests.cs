/*
 * Checks the scene's start-up and moving parts. One test spawns traffic for 15 seconds and counts
 * pathfinding scans and spawned views. One watches the door open for an entering shopper and close
 * after its duration. One drives a PathFindingSystem through init, invalidation and dispose,
 * reading gridVersion after each step.
 */
using System;
using Zaltanix.IdleMarket.Example;
using Object = UnityEngine.Object;
using UnityEngine;
using Xunit;
using Zaltanix.IdleMarket.Cars;
using Zaltanix.IdleMarket.PathFinding;
using Zaltanix.IdleMarket.People;

namespace Zaltanix.IdleMarket.Tests
{
    public class StartTests : SceneTest
    {
        [Fact]
        public void StartScansOnceAndSpawnsCarsAndShoppers()
        {
            int scans = 0;
            Action<AstarPath> countScan = path => scans++;
            // OnPostScan is a static event, so the counter is removed in finally to keep it from
            // outliving this test.
            AstarPath.OnPostScan += countScan;
            try
            {
                StartScene(slots: 6, underground: 4, queue: 3, spawning: true);
                Run(15f);
            }
            finally
            {
                AstarPath.OnPostScan -= countScan;
            }

            Assert.Equal(1, scans);
            // A car every 3 s and a bus shopper every 7 s, each with its own id.
            Assert.Equal(5, Object.FindObjectsOfType<CarView>().Length);
            Assert.NotNull(People.GetControllerFor(0));
            Assert.True(Object.FindObjectsOfType<PeopleView>().Length >= 2);
        }

        [Fact]
        public void DoorOpensForAnEnteringShopperAndClosesAfterItsDuration()
        {
            StartScene();
            Assert.False(Scene.Door.IsOpen);
            NewBusShopper();

            Assert.True(RunUntil(() => Scene.Door.IsOpen));
            float openedAt = Time.time;
            Assert.True(RunUntil(() => !Scene.Door.IsOpen));
            // The door is expected to close 2 seconds after opening, allowing up to 1.5 frames of
            // lateness because time advances in whole frames.
            Assert.InRange(Time.time - openedAt, 2f, 2f + Program.FrameTime * 1.5f);
        }

        [Fact]
        public void PathfindingRescansOnlyWhenInvalidatedAndStopsListeningOnDispose()
        {
            StartScene();
            PathFindingSystem pathFinding = new PathFindingSystem();
            // Init scans once, giving version 1. Manage scans only after InvalidatePathFinding, so
            // two calls after one invalidation give version 2.
            pathFinding.Init();
            Assert.Equal(1, pathFinding.gridVersion);

            pathFinding.Manage();
            Assert.Equal(1, pathFinding.gridVersion);

            pathFinding.InvalidatePathFinding();
            pathFinding.Manage();
            pathFinding.Manage();
            Assert.Equal(2, pathFinding.gridVersion);

            pathFinding.Dispose();
            // After Dispose, a manual scan must no longer raise gridVersion.
            AstarPath.active.Scan();
            Assert.Equal(2, pathFinding.gridVersion);
        }
    }
}
