// Replacement for DOTween (DG.Tweening) written for this project: tweens, eases and the tween manager.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these eases exist, and Flash, which in DOTween makes the value flash, falls to the
    /// linear default in Evaluate.
    /// </summary>
    public enum Ease { Linear, InQuad, OutQuad, InOutQuad, OutCubic, InExpo, Flash }

    /// <summary>
    /// DOTween's Incremental loop type has no counterpart here.
    /// </summary>
    public enum LoopType { Restart, Yoyo }

    public class Tween
    {
        public TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal float duration;
        internal Func<Vector3> getter;
        internal Action<Vector3> setter;
        internal Func<Vector3, Vector3> endFromStart;   // the end value, worked out from the start value at startup
        internal Vector3[] path; internal float[] pathTimes; // shake: offsets from the start and their end times (0..1)
        internal Vector3 from, to;
        internal Ease ease = Ease.OutQuad;
        internal int loops = 1;
        internal LoopType loopType;
        internal bool autoKill = true, active = true, playing = true, backwards, started, complete;
        internal float time;

        internal float Total => loops < 0 ? float.PositiveInfinity : duration * loops;

        internal void Startup()
        {
            if (started) return;
            started = true;
            from = getter();
            to = endFromStart(from);
        }

        internal void Apply()
        {
            int loop = duration > 0 ? (int)(time / duration) : 0;
            float local = time - loop * duration;
            if (loops >= 0 && loop >= loops) { loop = loops - 1; local = duration; }
            float x = duration > 0 ? local / duration : 1;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) x = 1 - x;
            setter(ValueAt(x));
        }

        Vector3 ValueAt(float x)
        {
            if (path == null) return x >= 1 ? to : x <= 0 ? from : Lerp(from, to, Eases.Evaluate(ease, x));
            int i = 0;
            while (i < path.Length - 1 && x > pathTimes[i]) i++;
            float t0 = i == 0 ? 0 : pathTimes[i - 1];
            Vector3 a = i == 0 ? from : Add(from, path[i - 1]), b = Add(from, path[i]);
            float s = pathTimes[i] > t0 ? Math.Clamp((x - t0) / (pathTimes[i] - t0), 0, 1) : 1;
            return s >= 1 ? b : Lerp(a, b, Eases.Evaluate(ease, s));
        }

        static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);

        static Vector3 Lerp(Vector3 a, Vector3 b, float e) =>
            new Vector3(a.x + (b.x - a.x) * e, a.y + (b.y - a.y) * e, a.z + (b.z - a.z) * e);

        // Advances by dt; returns true when the tween reached its end going forward.
        internal bool Advance(float dt)
        {
            Startup();
            if (backwards)
            {
                time -= dt;
                if (time <= 0) { time = 0; playing = false; }
                Apply();
                return false;
            }
            time += dt;
            if (time >= Total) { time = Total; playing = false; complete = true; Apply(); return true; }
            if (loops < 0 && duration > 0 && time >= 2 * duration) time -= 2 * duration;
            Apply();
            return false;
        }
    }

    public class Tweener : Tween { }

    static class Eases
    {
        internal static float Evaluate(Ease ease, float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return -t * (t - 2);
                case Ease.InOutQuad:
                    t *= 2;
                    if (t < 1) return 0.5f * t * t;
                    t -= 1;
                    return -0.5f * (t * (t - 2) - 1);
                case Ease.OutCubic: t -= 1; return t * t * t + 1;
                case Ease.InExpo: return t == 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                default: return t;
            }
        }
    }

    // Runs every live tween once a frame on the engine's game time.
    static class TweenManager
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static TweenManager()
        {
            Host.FrameTick += Update;
            Host.Resetting += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        internal static IEnumerable<Tween> Of(Component target)
        {
            foreach (var t in tweens.ToArray())
                if (t.active && ReferenceEquals(t.target, target)) yield return t;
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            int count = tweens.Count;
            for (int i = 0; i < count && i < tweens.Count; i++)
            {
                var t = tweens[i];
                if (!t.active) continue;
                if (t.target == null) { t.active = false; continue; }
                if (!t.playing) continue;
                if (!t.Advance(dt)) continue;
                if (t.autoKill) t.active = false;
                t.onComplete?.Invoke();
            }
            tweens.RemoveAll(t => !t.active);
        }
    }
}
