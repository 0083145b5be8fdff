/*
 * Wraps the A* Pathfinding graph. Init runs a full scan, and InvalidatePathFinding only sets a
 * flag, so later rescans wait until Manage sees that flag. OnRebuildEnds, fired from the post-scan
 * event, increments gridVersion, so other code can tell that a newer grid exists. Init must run
 * before Manage, and Dispose detaches the static event handler.
 */
using System;
using Pathfinding;
using UnityEngine;

using Debug = UnityEngine.Debug;
using Object = UnityEngine.Object;
using Random = UnityEngine.Random;

namespace Zaltanix.IdleMarket.PathFinding
{
    internal class PathFindingSystem 
    {
        /// <summary>
        /// Set to 0 in Init before the first scan, so it rises to 1 once that scan raises
        /// OnPostScan.
        /// </summary>
        public int gridVersion { get; private set; }
        private bool pathfindingInvalidated = false;
        private Vector3 _safePathFrom;
        private Vector3 _safePathTo;

        private GraphUpdateObject guo;

        public void Init()
        {
            gridVersion = 0;
            AstarPath.OnPostScan += OnRebuildEnds;

            ResetPathfinding();

        }

        private void ResetPathfinding()
        {
            if (guo == null) guo = new GraphUpdateObject(new Bounds(Vector3.zero, new Vector3(100, 100, 100)));
            guo.setTag = 0;
            guo.modifyTag = true;
            AstarPath.active.Scan();
        }

        public void Dispose()
        {
            // AstarPath.OnPostScan is a static event, so without this the handler keeps this
            // instance reachable and still counting scans.
            AstarPath.OnPostScan -= OnRebuildEnds;
        }

        public void InvalidatePathFinding()
        {
            this.pathfindingInvalidated = true;
        }

        /// <summary>
        /// Scans only when the grid has been invalidated, then clears the flag.
        /// </summary>
        public void Manage()
        {
            if (!this.pathfindingInvalidated)
            {
                return;
            }
            Debug.Log("Rebuilding...");
            AstarPath.active.Scan();
            this.pathfindingInvalidated = false;
        }

        private void OnRebuildEnds(AstarPath script)
        {
            Debug.Log("Rebuild complete!");
            gridVersion++;
        }
    }
}
