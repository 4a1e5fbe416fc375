// Stand-in for DOTween (DG.Tweening): tweens that move a value from where it is when they start to
// their end value over their duration in the engine's frames (scaled time), with ease and delay,
// then call back. DOPause, DOPlay and DOKill act on every tween of a target.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, OutBack, OutQuart }

    public delegate void TweenCallback();

    public class Tween
    {
        static readonly List<Tween> running = new List<Tween>();
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed;
        internal Ease ease;
        internal TweenCallback onComplete;
        internal bool paused, killed;
        internal Func<Action<float>> start;
        Action<float> apply;

        static Tween() => Engine.tweens += Tick;

        internal static Tweener Run(UnityEngine.Object target, float duration, Func<Action<float>> start)
        {
            Tweener t = new Tweener { target = target, duration = duration, start = start };
            running.Add(t);
            return t;
        }

        internal static int Each(UnityEngine.Object target, Action<Tween> act)
        {
            List<Tween> of = running.Where(t => ReferenceEquals(t.target, target) && !t.killed).ToList();
            of.ForEach(act);
            return of.Count;
        }

        static void Tick()
        {
            foreach (Tween t in running.ToList())
            {
                if (t.killed || !t.target) { t.killed = true; running.Remove(t); continue; }
                if (t.paused) continue;
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.delay) continue;
                t.apply = t.apply ?? t.start();
                float p = t.duration <= 0 ? 1 : Math.Min(1, (t.elapsed - t.delay) / t.duration);
                t.apply(Eased(t.ease, p));
                if (p < 1) continue;
                t.killed = true;
                running.Remove(t);
                if (t.onComplete != null) Engine.Guard(() => { t.onComplete(); return null; });
            }
        }

        static float Eased(Ease ease, float p)
        {
            float q = 1 - p;
            switch (ease)
            {
                case Ease.OutBack: return 1 + 2.70158f * (p - 1) * (p - 1) * (p - 1) + 1.70158f * (p - 1) * (p - 1);
                case Ease.OutQuart: return 1 - q * q * q * q;
                default: return 1 - q * q;
            }
        }
    }

    public class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
    }

    public static class ShortcutExtensions
    {
        static Tweener To(Transform t, float duration, Func<Vector3> from, Vector3 to, Action<Vector3> set) =>
            Tween.Run(t, duration, () => { Vector3 a = from(); return p => set(Vector3.Lerp(a, to, p)); });

        public static Tweener DOScale(this Transform t, Vector3 endValue, float duration) => To(t, duration, () => t.localScale, endValue, v => t.localScale = v);
        public static Tweener DOScale(this Transform t, float endValue, float duration) => t.DOScale(Vector3.one * endValue, duration);
        public static Tweener DOMove(this Transform t, Vector3 endValue, float duration) => To(t, duration, () => t.position, endValue, v => t.position = v);

        public static Tweener DOLocalMoveY(this Transform t, float endValue, float duration) =>
            Tween.Run(t, duration, () => { float a = t.localPosition.y; return p => t.localPosition = new Vector3(t.localPosition.x, a + (endValue - a) * p, t.localPosition.z); });

        public static Tweener DORotateQuaternion(this Transform t, Quaternion endValue, float duration) =>
            Tween.Run(t, duration, () => { Quaternion a = t.rotation; return p => t.rotation = Quaternion.Slerp(a, endValue, p); });

        public static Tweener DORotate(this Transform t, Vector3 endValue, float duration) => t.DORotateQuaternion(Quaternion.Euler(endValue), duration);

        public static Tweener DOFillAmount(this Image image, float endValue, float duration) =>
            Tween.Run(image, duration, () => { float a = image.fillAmount; return p => image.fillAmount = a + (endValue - a) * p; });

        public static int DOPause(this Component target) => Tween.Each(target, t => t.paused = true);
        public static int DOPlay(this Component target) => Tween.Each(target, t => t.paused = false);
        /// <summary>
        /// The complete argument is ignored here, so tweens are always just dropped. In DOTween,
        /// passing true first sends each tween to its end value and runs its OnComplete.
        /// </summary>
        public static int DOKill(this Component target, bool complete = false) => Tween.Each(target, t => t.killed = true);
    }
}
