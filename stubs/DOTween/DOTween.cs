// Stand-in for DOTween: tweens that interpolate linearly on each engine Step and call OnComplete
// at the end; a killed tween stops.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();

    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear
    }

    public class Tween
    {
        internal float duration;
        internal float elapsed;
        internal bool killed;
        internal Action<float> apply;
        internal TweenCallback onComplete;

        public void Kill()
        {
            killed = true;
        }
    }

    public class Tweener : Tween
    {
    }

    public static class DOTween
    {
        static readonly List<Tween> running = new List<Tween>();

        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            float start = getter();
            return Add(duration, t => setter(start + (endValue - start) * t));
        }

        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color s = getter();
            return Add(duration, t => setter(new Color(s.r + (endValue.r - s.r) * t, s.g + (endValue.g - s.g) * t, s.b + (endValue.b - s.b) * t, s.a + (endValue.a - s.a) * t)));
        }

        internal static Tweener Add(float duration, Action<float> apply)
        {
            Tweener tween = new Tweener { duration = duration, apply = apply };
            running.Add(tween);
            return tween;
        }

        /// <summary>
        /// Called by the engine stand-in once a frame.
        /// </summary>
        internal static void Update(float deltaTime)
        {
            foreach (Tween tween in running.ToArray())
            {
                if (tween.killed)
                {
                    running.Remove(tween);
                    continue;
                }
                tween.elapsed += deltaTime;
                float t = tween.duration <= 0 ? 1 : Math.Min(1, tween.elapsed / tween.duration);
                Engine.Run(() => tween.apply(t));
                if (t >= 1)
                {
                    running.Remove(tween);
                    if (tween.onComplete != null)
                    {
                        Engine.Run(() => tween.onComplete());
                    }
                }
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 s = target.localScale;
            return DOTween.Add(duration, t => target.localScale = s + (endValue - s) * t);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            float s = target.localPosition.x;
            return DOTween.Add(duration, t => target.localPosition = new Vector3(s + (endValue - s) * t, target.localPosition.y, target.localPosition.z));
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration)
        {
            float s = target.localPosition.y;
            return DOTween.Add(duration, t => target.localPosition = new Vector3(target.localPosition.x, s + (endValue - s) * t, target.localPosition.z));
        }

        public static Tweener DOMoveX(this Transform target, float endValue, float duration)
        {
            float s = target.position.x;
            return DOTween.Add(duration, t => target.position = new Vector3(s + (endValue - s) * t, target.position.y, target.position.z));
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// Only Ease.Linear is used, and every tween here is linear.
        /// </summary>
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
