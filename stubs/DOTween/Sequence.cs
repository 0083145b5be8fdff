// Stand-in for DOTween (sequences): runs appended tweens and callbacks one after another.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Sequence : Tween
    {
        // Each item is a Tween or an Action.
        private readonly List<object> _items = new List<object>();
        private int _index;

        internal Sequence()
        {
        }

        public Sequence Append(Tween tween)
        {
            tween._isActive = false;
            _items.Add(tween);
            return this;
        }

        public Sequence AppendCallback(Action callback)
        {
            _items.Add(callback);
            return this;
        }

        /// <summary>
        /// Play does nothing in this stub, which has no pausing, whereas DOTween's Play starts or
        /// resumes a paused tween; the sequence advances from when it is created.
        /// </summary>
        public Sequence Play()
        {
            return this;
        }

        internal override bool Moves(Transform target)
        {
            foreach (object item in _items)
            {
                if (item is Tween tween && tween.Moves(target))
                {
                    return true;
                }
            }
            return false;
        }

        internal override bool Advance(float deltaTime)
        {
            while (_index < _items.Count)
            {
                if (_items[_index] is Tween tween)
                {
                    if (!tween.Advance(deltaTime))
                    {
                        return false;
                    }
                    _index++;
                    // Time left over from a finished tween is not carried on to the next item.
                    deltaTime = 0f;
                    tween._onComplete?.Invoke();
                }
                else
                {
                    _index++;
                    ((Action)_items[_index - 1]).Invoke();
                }
                if (!_isActive)
                {
                    return false;
                }
            }
            return true;
        }
    }
}
