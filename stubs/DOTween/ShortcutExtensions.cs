// Stand-in for DOTween (shortcuts): tweens started from a Transform.
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// DOPath ignores pathType, whereas DOTween curves CatmullRom paths.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode)
        {
            var tweener = new Tweener(target, path, duration);
            DOTween.Add(tweener);
            return tweener;
        }

        public static void DOKill(this Transform target)
        {
            DOTween.Kill(target);
        }
    }
}
