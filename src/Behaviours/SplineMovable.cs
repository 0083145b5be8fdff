using System;
using UnityEngine;

namespace Zaltanix.IdleMarket.Behaviours
{
    /// <summary>
    /// Moves its transform along a path of points at a fixed speed, one frame at a time.
    /// </summary>
    public class SplineMovable : MonoBehaviour
    {
        [SerializeField]
        private float _speed = 10f;

        private Vector3[] _path;
        private int _nextNode;
        private bool _moving;
        private Action _onFinished;

        /// <summary>
        /// Replaces any running move; the path starts from where the transform is now.
        /// </summary>
        public void Move(Vector3[] path, Action onFinished)
        {
            _path = path;
            _nextNode = 0;
            _onFinished = onFinished;
            _moving = true;
        }

        public void Teleport(Vector3 position)
        {
            Stop();
            transform.position = position;
        }

        public void TeleportToLastPathNode()
        {
            Stop();
            if (_path != null && _path.Length > 0)
                transform.position = _path[_path.Length - 1];
        }

        /// <summary>
        /// Stops the move; when complete, jumps to the end and runs its callback.
        /// </summary>
        public void FinishInstantly(bool complete)
        {
            Stop();
            if (complete)
            {
                TeleportToLastPathNode();
                Finish();
            }
        }

        public void Stop()
        {
            _moving = false;
        }

        private void Update()
        {
            if (!_moving)
                return;

            float distance = _speed * Time.deltaTime;
            while (_nextNode < _path.Length)
            {
                Vector3 node = _path[_nextNode];
                float toNode = Vector3.Distance(transform.position, node);
                transform.position = Vector3.MoveTowards(transform.position, node, distance);
                if (toNode > distance)
                    return;
                distance -= toNode;
                _nextNode++;
            }

            _moving = false;
            Finish();
        }

        private void Finish()
        {
            // Cleared before the call, since the callback may start the next move.
            Action onFinished = _onFinished;
            _onFinished = null;
            onFinished?.Invoke();
        }
    }
}
