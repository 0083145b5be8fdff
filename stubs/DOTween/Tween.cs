// Stand-in for DOTween (tweens): the base of path tweens and sequences, advanced by the runner.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object _id;
        internal Action _onComplete;
        internal bool _lookAt;
        // Running on its own in the runner; false once killed, completed or appended to a sequence.
        internal bool _isActive = true;

        internal Tween()
        {
        }

        // Advances by deltaTime; true once finished.
        internal abstract bool Advance(float deltaTime);

        internal abstract bool Moves(Transform target);
    }
}
