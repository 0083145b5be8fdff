// Stand-in for DOTween (settings): chainable tween options.
using System;

namespace DG.Tweening
{
    public static class TweenSettingsExtensions
    {
        public static T SetId<T>(this T t, object id) where T : Tween
        {
            t._id = id;
            return t;
        }

        // Only linear easing exists, which is how tweens already run.
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        {
            return t;
        }

        // The target faces the direction it moves; the look-ahead is not used.
        public static T SetLookAt<T>(this T t, float lookAhead) where T : Tween
        {
            t._lookAt = true;
            return t;
        }

        public static T OnComplete<T>(this T t, Action action) where T : Tween
        {
            t._onComplete = action;
            return t;
        }
    }
}
