// Stand-in for DOTween (tween manager): holds the running tweens and the scene runner that advances them.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        private static readonly List<Tween> _tweens = new List<Tween>();
        private static DOTweenRunner _runner;

        public static Sequence Sequence()
        {
            var sequence = new Sequence();
            Add(sequence);
            return sequence;
        }

        internal static void Add(Tween tween)
        {
            if (_runner == null)
            {
                _runner = new GameObject("[DOTween]").AddComponent<DOTweenRunner>();
            }
            _tweens.Add(tween);
        }

        // Kills every running tween that moves the target, without completion callbacks.
        internal static void Kill(Transform target)
        {
            foreach (Tween tween in _tweens)
            {
                if (tween._isActive && tween.Moves(target))
                {
                    tween._isActive = false;
                }
            }
        }

        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in _tweens.ToArray())
            {
                if (!tween._isActive)
                {
                    continue;
                }
                if (tween.Advance(deltaTime) && tween._isActive)
                {
                    tween._isActive = false;
                    tween._onComplete?.Invoke();
                }
            }
            _tweens.RemoveAll(tween => !tween._isActive);
        }

        // Called by Engine.Clear: the next scene gets a new runner.
        internal static void Reset()
        {
            _tweens.Clear();
            _runner = null;
        }
    }
}
