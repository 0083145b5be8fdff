/*
 * Moves a given transform straight toward the last target set by StartPathCalculation, by at most
 * speedForPath × deltaTime per Tick, and sets TargetReached once it arrives.
 */
using UnityEngine;

namespace Zaltanix.Pathfinding
{
    /// <summary>
    /// Walks a transform in a straight path to its target, at speedForPath, when ticked.
    /// </summary>
    public class UnitWalkController : MonoBehaviour
    {
        public float speedForPath;

        private Vector3 _target;
        private bool _walking;

        public bool TargetReached { get; private set; } = true;

        public void Reset()
        {
            _walking = false;
            TargetReached = true;
        }

        public void StartPathCalculation(Vector3 from, Vector3 to)
        {
            _target = to;
            _walking = true;
            TargetReached = false;
        }

        public void ForceStopWalk()
        {
            // Stops movement but leaves TargetReached false after a StartPathCalculation, until
            // Reset or ForceTargetReached sets it.
            _walking = false;
        }

        public void ForceTargetReached()
        {
            _walking = false;
            TargetReached = true;
        }

        public void Tick(float deltaTime, Transform unit)
        {
            if (!_walking)
                return;

            unit.position = Vector3.MoveTowards(unit.position, _target, speedForPath * deltaTime);
            // The exact comparison holds because MoveTowards returns the target itself once it
            // lies within one step.
            if (unit.position == _target)
                ForceTargetReached();
        }
    }
}
