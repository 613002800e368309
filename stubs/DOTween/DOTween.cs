// Stand-in for the DOTween tween library (DG.Tweening); not DOTween's code. Tweens run in the player's frames.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { Unset }

    public delegate void TweenCallback();

    /// <summary>
    /// Tween here has no public members, so a returned tween can only be chained with the three
    /// setting extensions; DOTween's tweens also offer Kill, Pause and Complete.
    /// </summary>
    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal Vector3 start, end;
        internal float duration, delay, elapsed;
        internal bool started, alive = true;
        internal int frame;
        internal Ease ease;
        internal TweenCallback onComplete;

        internal void Finish()
        {
            alive = false;
            set(end);
            onComplete?.Invoke();
        }
    }

    public sealed class Tweener : Tween { }

    public static class TweenSettingsExtensions
    {
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform t, float end, float duration) =>
            DOTween.Add(t, () => t.localScale, v => t.localScale = v, new Vector3(end, end, end), duration);

        public static Tweener DOScale(this Transform t, Vector3 end, float duration) =>
            DOTween.Add(t, () => t.localScale, v => t.localScale = v, end, duration);

        public static Tweener DOScaleX(this Transform t, float end, float duration) =>
            DOTween.Add(t, () => t.localScale, v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z), new Vector3(end, 0f, 0f), duration);

        public static Tweener DOAnchorPos(this RectTransform t, Vector2 end, float duration) =>
            DOTween.Add(t, () => new Vector3(t.anchoredPosition.x, t.anchoredPosition.y, 0f), v => t.anchoredPosition = new Vector2(v.x, v.y), new Vector3(end.x, end.y, 0f), duration);

        // complete: the target's tweens jump to their end value and call OnComplete; else they are just dropped.
        public static int DOKill(this Transform t, bool complete = false)
        {
            var hit = DOTween.tweens.FindAll(x => ReferenceEquals(x.target, t));
            foreach (var x in hit) { x.alive = false; DOTween.tweens.Remove(x); }
            if (complete) foreach (var x in hit) x.Finish();
            return hit.Count;
        }
    }

    internal static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Player.FrameUpdate += Step;
            Player.Resetting += () => tweens.Clear();
        }

        internal static Tweener Add(UnityEngine.Object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration)
        {
            var t = new Tweener { target = target, get = get, set = set, end = end, duration = duration, frame = Player.FrameCount };
            tweens.Add(t);
            return t;
        }

        static void Step()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.alive || t.frame == Player.FrameCount) continue; // killed by a callback, or made this frame
                if (t.target == null) { t.alive = false; tweens.Remove(t); continue; }
                t.elapsed += Time.deltaTime;
                if (t.elapsed < t.delay) continue;
                if (!t.started) { t.started = true; t.start = t.get(); }
                float p = t.duration <= 0f ? 1f : (t.elapsed - t.delay) / t.duration;
                if (p < 1f) t.set(t.start + (t.end - t.start) * Eval(t.ease, p));
                else { tweens.Remove(t); t.Finish(); }
            }
        }

        // Unset eases as the library's default, OutQuad.
        static float Eval(Ease e, float p) => 1f - (1f - p) * (1f - p);
    }
}
