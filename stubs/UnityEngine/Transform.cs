// Stand-in for UnityEngine (transforms): position and facing in a parent hierarchy, without rotation or scale.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Transform : Component
    {
        private readonly List<Transform> _children = new List<Transform>();
        private Transform _parent;
        private Vector3 _localPosition;
        private Vector3 _forward = new Vector3(0f, 0f, 1f);

        public Vector3 localPosition
        {
            get => _localPosition;
            set => _localPosition = value;
        }

        public Vector3 position
        {
            // World position is the parent's position plus the local position; Unity also applies
            // the parent's rotation and scale.
            get => _parent == null ? _localPosition : _parent.position + _localPosition;
            set => _localPosition = _parent == null ? value : value - _parent.position;
        }

        public Vector3 forward
        {
            get => _forward;
            set => _forward = value.normalized;
        }

        public Transform parent => _parent;

        public int childCount => _children.Count;

        public Transform GetChild(int index)
        {
            return _children[index];
        }

        public void SetParent(Transform parent)
        {
            Vector3 worldPosition = position;
            _parent?._children.Remove(this);
            _parent = parent;
            _parent?._children.Add(this);
            position = worldPosition;
        }
    }
}
