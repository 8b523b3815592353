// Stand-in for the DOTween asset: DOMove and DOTween.To interpolate over their duration in scaled
// time with the given ease, then call OnComplete once.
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

    public enum Ease { OutQuad, InExpo, OutExpo }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease;
        internal Action<float> apply;
        internal TweenCallback onComplete;
        internal object id;
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMove(this Transform target, Vector3 endValue, float duration)
        {
            // This stub reads the start position when DOMove is called, whereas DOTween reads it
            // when the tween starts playing.
            Vector3 start = target.position;
            // No target is stored, so DOTween.Kill(transform) leaves this tween running in this
            // stub, unlike DOTween, whose shortcut tweens can be killed by their target.
            return DOTween.Add(duration, p => target.position = start + (endValue - start) * p);
        }
    }

    public static class DOTween
    {
        static List<Tween> tweens = new List<Tween>();

        public static Tween To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration)
        {
            Color start = getter();
            return Add(duration, p => setter(new Color(start.r + (endValue.r - start.r) * p, start.g + (endValue.g - start.g) * p,
                start.b + (endValue.b - start.b) * p, start.a + (endValue.a - start.a) * p)));
        }

        public static void KillAll() { tweens.Clear(); }

        // Drops the tweens with this id without completing them.
        public static void Kill(object id) { tweens.RemoveAll(t => Equals(t.id, id)); }

        internal static Tween Add(float duration, Action<float> apply)
        {
            Tween t = new Tween { duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }

        // Run once a frame by the engine stand-in.
        internal static void Tick(float deltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                t.elapsed += deltaTime;
                float x = t.duration > 0 ? Math.Min(1, t.elapsed / t.duration) : 1;
                t.apply(Eased(t.ease, x));
                if (x < 1) continue;
                tweens.Remove(t);
                if (t.onComplete != null) t.onComplete();
            }
        }

        static float Eased(Ease ease, float x)
        {
            if (ease == Ease.InExpo) return x == 0 ? 0 : (float)Math.Pow(2, 10 * (x - 1));
            if (ease == Ease.OutExpo) return x == 1 ? 1 : 1 - (float)Math.Pow(2, -10 * x);
            return 1 - (1 - x) * (1 - x);
        }
    }
}
