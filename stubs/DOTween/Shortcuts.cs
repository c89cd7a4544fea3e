// Replacement for DOTween (DG.Tweening) written for this project: the shortcut and control methods the scripts call.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static Tweener Make(Component target, float duration, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end) =>
            TweenManager.Add(new Tweener { target = target, duration = duration, getter = get, setter = set, endFromStart = end });

        public static Tweener DOScale(this Transform target, float endValue, float duration) =>
            DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) =>
            Make(target, duration, () => target.localScale, v => target.localScale = v, s => endValue);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration) =>
            Make(target, duration, () => target.localScale,
                v => { var c = target.localScale; c.y = v.y; target.localScale = c; }, s => new Vector3(s.x, endValue, s.z));

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration) =>
            Make(target, duration, () => target.position, v => target.position = v, s => endValue);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration) =>
            Make(target, duration, () => target.eulerAngles, v => target.eulerAngles = v,
                s => new Vector3(Shortest(s.x, endValue.x), Shortest(s.y, endValue.y), Shortest(s.z, endValue.z)));

        // Like DOTween's RotateMode.Fast: each angle turns the short way round.
        static float Shortest(float from, float to)
        {
            float d = to % 360 - from;
            if (d > 180) d -= 360; else if (d < -180) d += 360;
            return from + d;
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration) =>
            Make(target, duration, () => target.anchoredPosition, v => target.anchoredPosition = v, s => endValue);

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            Make(target, duration, () => target.anchoredPosition,
                v => target.anchoredPosition = new Vector2(v.x, target.anchoredPosition.y), s => new Vector3(endValue, s.y, 0));

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            Make(target, duration, () => target.anchoredPosition,
                v => target.anchoredPosition = new Vector2(target.anchoredPosition.x, v.y), s => new Vector3(s.x, endValue, 0));

        public static Tweener DOFade(this Graphic target, float endValue, float duration) =>
            Make(target, duration, () => new Vector3(target.color.a, 0, 0),
                v => { var c = target.color; c.a = v.x; target.color = c; }, s => new Vector3(endValue, 0, 0));

        // DOTween's shake: random offsets in the XY plane that shrink when fadeOut, ending back at the start.
        public static Tweener DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness, bool snapping, bool fadeOut)
        {
            int n = Math.Max(2, (int)(vibrato * duration));
            var offsets = new Vector3[n];
            var times = new float[n];
            float sum = 0, magnitude = strength, ang = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < n; i++) sum += times[i] = fadeOut ? (i + 1f) / n : 1f / n;
            for (int i = 0; i < n; i++)
            {
                times[i] = (i == 0 ? 0 : times[i - 1]) + times[i] / sum;
                if (i == n - 1) { times[i] = 1; offsets[i] = new Vector3(0, 0, 0); break; }
                if (i > 0) ang = ang - 180 + UnityEngine.Random.Range(-randomness, randomness);
                float rad = ang * MathF.PI / 180;
                offsets[i] = new Vector3(magnitude * MathF.Cos(rad), magnitude * MathF.Sin(rad), 0);
                if (fadeOut) magnitude -= strength / n;
            }
            var t = Make(target, duration, () => target.localPosition,
                v => target.localPosition = snapping ? new Vector3(MathF.Round(v.x), MathF.Round(v.y), MathF.Round(v.z)) : v, s => s);
            t.path = offsets; t.pathTimes = times;
            return t;
        }

        /// <summary>
        /// DOTween's DOKill, DORewind and DORestart take optional arguments (complete,
        /// includeDelay) and return how many tweens they touched; these take none and return
        /// nothing.
        /// </summary>
        public static void DOKill(this Component target)
        {
            foreach (var t in TweenManager.Of(target)) t.active = false;
        }

        public static void DORewind(this Component target)
        {
            foreach (var t in TweenManager.Of(target)) Rewind(t);
        }

        public static void DORestart(this Component target)
        {
            foreach (var t in TweenManager.Of(target)) { t.backwards = false; Rewind(t); t.playing = true; }
        }

        static void Rewind(Tween t)
        {
            if (t.target == null) return;
            t.Startup();
            t.time = 0; t.playing = false; t.complete = false;
            t.Apply();
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType) where T : Tween
        {
            if (!t.started) { t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; }
            return t;
        }

        public static T SetAutoKill<T>(this T t, bool autoKill) where T : Tween { t.autoKill = autoKill; return t; }
    }

    public static class TweenExtensions
    {
        public static void Kill(this Tween t)
        {
            if (t != null) t.active = false;
        }

        public static void PlayBackwards(this Tween t)
        {
            if (t == null || !t.active) return;
            t.backwards = true;
            t.complete = false;
            if (t.time > 0) t.playing = true;
        }
    }
}
