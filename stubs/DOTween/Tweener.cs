// Stand-in for DOTween (path tween): moves a transform along straight segments through the path points at even speed.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// Progress is linear in time whatever ease is set, whereas DOTween defaults to OutQuad easing.
    /// An infinite duration never moves the target and never completes, and there is no delay,
    /// looping or pausing.
    /// </summary>
    public class Tweener : Tween
    {
        private readonly Transform _target;
        private readonly Vector3[] _path;
        private readonly float _duration;
        private Vector3[] _points;
        private float[] _segmentLengths;
        private float _length;
        private float _elapsed;

        internal Tweener(Transform target, Vector3[] path, float duration)
        {
            _target = target;
            _path = path;
            _duration = duration;
        }

        internal override bool Moves(Transform target)
        {
            return _target == target;
        }

        internal override bool Advance(float deltaTime)
        {
            if (_points == null)
            {
                Begin();
            }
            _elapsed += deltaTime;
            // An infinite duration (zero speed) never gets anywhere; zero, negative or NaN completes at once.
            if (float.IsPositiveInfinity(_duration))
            {
                return false;
            }
            if (!(_duration > 0f) || _elapsed >= _duration)
            {
                MoveTo(_length);
                return true;
            }
            MoveTo(_length * _elapsed / _duration);
            return false;
        }

        // The path starts from where the target is when the tween first advances.
        private void Begin()
        {
            _points = new Vector3[_path.Length + 1];
            _points[0] = _target.position;
            _path.CopyTo(_points, 1);
            _segmentLengths = new float[_path.Length];
            for (int i = 0; i < _path.Length; i++)
            {
                _segmentLengths[i] = Vector3.Distance(_points[i], _points[i + 1]);
                _length += _segmentLengths[i];
            }
        }

        private void MoveTo(float distance)
        {
            for (int i = 0; i < _segmentLengths.Length; i++)
            {
                float segment = _segmentLengths[i];
                if (distance <= segment || i == _segmentLengths.Length - 1)
                {
                    Vector3 from = _points[i];
                    Vector3 to = _points[i + 1];
                    _target.position = segment > 0f ? from + (to - from) * System.Math.Min(distance / segment, 1f) : to;
                    if (_lookAt && segment > 0f)
                    {
                        _target.forward = to - from;
                    }
                    return;
                }
                distance -= segment;
            }
        }
    }
}
