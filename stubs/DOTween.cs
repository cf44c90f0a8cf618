// Stand-in for the DOTween tween library (Demigiant), written for this project.
// It does the real work in simulated engine time: tweens advance once per engine frame
// by UnityEngine.Time.deltaTime, driven by an updater registered with UnityEngine.Engine.
using System;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct StringOptions { }
    public struct QuaternionOptions { }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<T>();
    public delegate void DOSetter<T>(T pNewValue);

    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal DOGetter<T1> getter;
        internal DOSetter<T1> setter;
        internal T2 startValue, endValue;
        internal Func<T1, T2> read;
        internal Func<T2, T2, float, T1> eval;
        internal Func<T2, T2, T2> add;

        internal override void Startup()
        {
            startValue = read(getter());
            if (isRelative) endValue = add(startValue, endValue);
        }

        internal override void Apply(float t)
        {
            setter(eval(startValue, endValue, t));
        }
    }
}

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        Linear, InQuad, OutQuad, InOutQuad, InOutCubic, InOutQuart, InExpo, OutExpo, InOutExpo,
        InCirc, InOutCirc, InOutElastic, OutBounce
    }

    public enum LoopType { Restart, Yoyo }
    public enum RotateMode { Fast }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }

    public abstract class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, delay, elapsed, lastTime = -1f;
        internal int loops = 1, lastLoop = -1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease easeType = Ease.OutQuad;
        internal bool isRelative, started, killed, sequenced, wasDone;
        internal float sequencedPosition;
        internal TweenCallback onStart, onUpdate, onComplete;

        internal Tween()
        {
            TweenManager.Add(this);
        }

        internal abstract void Startup();
        internal abstract void Apply(float easedProgress);

        internal float FullDuration()
        {
            return delay + duration * (loops < 0 ? 1 : loops);
        }

        internal bool TargetDestroyed()
        {
            return !ReferenceEquals(target, null) && !target;
        }

        // Renders the tween at 'time' seconds from its creation (delay included); true once complete.
        internal bool Goto(float time)
        {
            if (killed) return true;
            if (!started)
            {
                if (time < delay) return false;
                started = true;
                Startup();
                Fire(onStart);
                if (killed) return true;
            }
            else if (time == lastTime) return wasDone;
            lastTime = time;
            float t = Math.Max(0f, time - delay);
            int loop;
            float pos;
            bool done = false;
            if (duration <= 0f)
            {
                done = true;
                loop = loops > 1 ? loops - 1 : 0;
                pos = 1f;
            }
            else
            {
                loop = (int)Math.Floor(t / duration);
                if (loops >= 0 && loop >= loops)
                {
                    loop = loops - 1;
                    pos = 1f;
                    done = true;
                }
                else pos = (t - loop * duration) / duration;
            }
            if (lastLoop >= 0 && loop > lastLoop) Render(lastLoop, 1f);
            lastLoop = loop;
            Render(loop, pos);
            Fire(onUpdate);
            if (killed) return true;
            if (done && !wasDone)
            {
                wasDone = true;
                Fire(onComplete);
            }
            else if (!done) wasDone = false;
            return done;
        }

        void Render(int loop, float pos)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) pos = 1f - pos;
            Apply(Easing.Evaluate(easeType, pos));
        }

        static void Fire(TweenCallback cb) { if (cb != null) cb(); }
    }

    public abstract class Tweener : Tween
    {
    }

    public sealed class Sequence : Tween
    {
        readonly List<Tween> children = new List<Tween>();

        internal Sequence()
        {
            easeType = Ease.Linear;
        }

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Insert(float atPosition, Tween t)
        {
            if (t == null || t.sequenced) return this;
            t.sequenced = true;
            t.sequencedPosition = atPosition;
            children.Add(t);
            duration = Math.Max(duration, atPosition + t.FullDuration());
            return this;
        }

        internal override void Startup()
        {
            for (int i = 0; i < children.Count; i++)
                duration = Math.Max(duration, children[i].sequencedPosition + children[i].FullDuration());
        }

        internal override void Apply(float p)
        {
            float time = p * duration;
            for (int i = 0; i < children.Count; i++)
            {
                Tween c = children[i];
                if (c.killed) continue;
                if (c.TargetDestroyed()) { c.killed = true; continue; }
                c.Goto(time - c.sequencedPosition);
            }
        }
    }

    public static class DOTween
    {
        /// <summary>
        /// Init only triggers the manager's static setup and returns nothing, whereas DOTween's
        /// Init returns settings that can be chained.
        /// </summary>
        public static void Init()
        {
            TweenManager.Touch();
        }

        /// <summary>
        /// complete is ignored: tweens stop where they stand, whereas DOTween's KillAll(true) first
        /// brings them to their end.
        /// </summary>
        public static int KillAll(bool complete = false)
        {
            return TweenManager.KillAll();
        }

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return TweenManager.Make<float, float, FloatOptions>(null, getter, setter, endValue, duration,
                v => v, (a, b, t) => a + (b - a) * t, (a, b) => a + b);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
        {
            return TweenManager.Make<Vector3, Vector3, VectorOptions>(null, getter, setter, endValue, duration,
                v => v, TweenManager.Lerp, (a, b) => a + b);
        }

        public static TweenerCore<float, float, FloatOptions> To(DOSetter<float> setter, float startValue, float endValue, float duration)
        {
            return To(() => startValue, setter, endValue, duration);
        }
    }

    internal static class TweenManager
    {
        static readonly List<Tween> active = new List<Tween>();

        static TweenManager()
        {
            Engine.AddUpdater(Update);
            Engine.OnReset += Reset;
        }

        internal static void Touch() { }

        internal static void Add(Tween t)
        {
            active.Add(t);
        }

        static void Reset()
        {
            for (int i = 0; i < active.Count; i++) active[i].killed = true;
            active.Clear();
        }

        static void Update()
        {
            float dt = Time.deltaTime;
            Tween[] snapshot = active.ToArray();
            for (int i = 0; i < snapshot.Length; i++)
            {
                Tween t = snapshot[i];
                if (t.killed || t.sequenced) continue;
                if (t.TargetDestroyed()) { t.killed = true; continue; }
                try
                {
                    t.elapsed += dt;
                    if (t.Goto(t.elapsed)) t.killed = true;
                }
                catch (Exception e)
                {
                    t.killed = true;
                    Debug.LogException(e);
                }
            }
            active.RemoveAll(x => x.killed || x.sequenced);
        }

        internal static int KillAll()
        {
            int n = 0;
            for (int i = 0; i < active.Count; i++)
                if (!active[i].killed && !active[i].sequenced) { active[i].killed = true; n++; }
            active.Clear();
            return n;
        }

        internal static int KillTarget(UnityEngine.Object target)
        {
            int n = 0;
            for (int i = 0; i < active.Count; i++)
            {
                Tween t = active[i];
                if (t.killed || t.sequenced || !ReferenceEquals(t.target, target)) continue;
                t.killed = true;
                n++;
            }
            return n;
        }

        internal static TweenerCore<T1, T2, TP> Make<T1, T2, TP>(UnityEngine.Object target, DOGetter<T1> getter, DOSetter<T1> setter,
            T2 endValue, float duration, Func<T1, T2> read, Func<T2, T2, float, T1> eval, Func<T2, T2, T2> add) where TP : struct
        {
            TweenerCore<T1, T2, TP> t = new TweenerCore<T1, T2, TP>();
            t.target = target;
            t.getter = getter;
            t.setter = setter;
            t.endValue = endValue;
            t.duration = duration;
            t.read = read;
            t.eval = eval;
            t.add = add;
            return t;
        }

        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t)
        {
            return new Vector3(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t, a.z + (b.z - a.z) * t);
        }

        internal static float Axis(Vector3 v, int axis)
        {
            return axis == 0 ? v.x : axis == 1 ? v.y : v.z;
        }

        internal static Vector3 WithAxis(Vector3 v, int axis, float value)
        {
            if (axis == 0) v.x = value; else if (axis == 1) v.y = value; else v.z = value;
            return v;
        }

        internal static Vector3 Snap(Vector3 v, bool snapping)
        {
            if (!snapping) return v;
            return new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z));
        }
    }

    internal sealed class ShakeTweener : Tweener
    {
        internal Transform transform;
        internal float strength, randomness;
        internal int vibrato;
        internal bool snapping;
        Vector3 start;
        Vector3[] points;

        internal override void Startup()
        {
            start = transform.position;
            int n = Math.Max(2, (int)Math.Round(vibrato * duration));
            points = new Vector3[n + 1];
            float angle = UnityEngine.Random.Range(0f, 360f);
            for (int i = 0; i < n; i++)
            {
                float s = strength * (1f - (float)i / n);
                angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                float rad = angle * (float)Math.PI / 180f;
                Vector3 offset = new Vector3((float)Math.Cos(rad), (float)Math.Sin(rad), UnityEngine.Random.Range(-1f, 1f)) * s;
                points[i] = i == 0 ? start : start + offset;
            }
            points[n] = start;
        }

        internal override void Apply(float t)
        {
            t = Math.Max(0f, Math.Min(1f, t));
            float f = t * (points.Length - 1);
            int i = Math.Min((int)f, points.Length - 2);
            transform.position = TweenManager.Snap(TweenManager.Lerp(points[i], points[i + 1], f - i), snapping);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween
        { t.easeType = ease; return t; }

        public static T SetDelay<T>(this T t, float delay) where T : Tween
        { t.delay = delay; return t; }

        public static T SetRelative<T>(this T t) where T : Tween
        { t.isRelative = true; return t; }

        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        { t.loops = loops == 0 ? 1 : loops < 0 ? -1 : loops; t.loopType = loopType; return t; }

        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween
        { t.onStart = action; return t; }

        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween
        { t.onUpdate = action; return t; }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        { t.onComplete = action; return t; }
    }

    public static class ShortcutExtensions
    {
        static TweenerCore<Vector3, Vector3, VectorOptions> V3(UnityEngine.Object target, DOGetter<Vector3> g, DOSetter<Vector3> s, Vector3 end, float duration, bool snapping)
        {
            return TweenManager.Make<Vector3, Vector3, VectorOptions>(target, g, s, end, duration,
                v => v, (a, b, t) => TweenManager.Snap(TweenManager.Lerp(a, b, t), snapping), (a, b) => a + b);
        }

        static TweenerCore<Vector3, Vector3, VectorOptions> Axis(UnityEngine.Object target, DOGetter<Vector3> g, DOSetter<Vector3> s, int axis, float end, float duration, bool snapping)
        {
            return TweenManager.Make<Vector3, Vector3, VectorOptions>(target, g, s, TweenManager.WithAxis(Vector3.zero, axis, end), duration,
                v => v,
                (a, b, t) =>
                {
                    float x = TweenManager.Axis(a, axis) + (TweenManager.Axis(b, axis) - TweenManager.Axis(a, axis)) * t;
                    return TweenManager.WithAxis(g(), axis, snapping ? (float)Math.Round(x) : x);
                },
                (a, b) => a + b);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return V3(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.position, v => target.position = v, 0, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.position, v => target.position = v, 1, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, 0, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return Axis(target, () => target.localPosition, v => target.localPosition = v, 1, endValue, duration, snapping);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return V3(target, () => target.localScale, v => target.localScale = v, endValue, duration, false);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform target, float endValue, float duration)
        {
            return DOScale(target, new Vector3(endValue, endValue, endValue), duration);
        }

        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScaleY(this Transform target, float endValue, float duration)
        {
            return Axis(target, () => target.localScale, v => target.localScale = v, 1, endValue, duration, false);
        }

        public static TweenerCore<Quaternion, Vector3, QuaternionOptions> DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return TweenManager.Make<Quaternion, Vector3, QuaternionOptions>(target, () => target.rotation, q => target.rotation = q, endValue, duration,
                q => q.eulerAngles, (a, b, t) => Quaternion.SlerpUnclamped(Quaternion.Euler(a), Quaternion.Euler(b), t), (a, b) => a + b);
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90, bool snapping = false)
        {
            ShakeTweener t = new ShakeTweener();
            t.target = target;
            t.transform = target;
            t.duration = duration;
            t.strength = strength;
            t.vibrato = vibrato;
            t.randomness = randomness;
            t.snapping = snapping;
            t.easeType = Ease.Linear;
            return t;
        }

        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource target, float endValue, float duration)
        {
            TweenerCore<float, float, FloatOptions> t = DOTween.To(() => target.volume, v => target.volume = v, endValue, duration);
            t.target = target;
            return t;
        }

        public static int DOKill(this Component target)
        {
            return TweenManager.KillTarget(target);
        }

        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform target, Vector2 endValue, float duration)
        {
            return TweenManager.Make<Vector2, Vector2, VectorOptions>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration,
                v => v, (a, b, t) => new Vector2(a.x + (b.x - a.x) * t, a.y + (b.y - a.y) * t), (a, b) => new Vector2(a.x + b.x, a.y + b.y));
        }

        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Material target, Color endValue, float duration)
        {
            return TweenManager.Make<Color, Color, ColorOptions>(target, () => target.color, c => target.color = c, endValue, duration,
                c => c, (a, b, t) => new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t),
                (a, b) => a + b);
        }

        public static TweenerCore<string, string, StringOptions> DOText(this UnityEngine.UI.Text target, string endValue, float duration)
        {
            return TweenManager.Make<string, string, StringOptions>(target, () => target.text, s => target.text = s, endValue ?? "", duration,
                s => s,
                (a, b, t) => b.Substring(0, Math.Max(0, Math.Min(b.Length, (int)Math.Round(b.Length * t)))),
                (a, b) => (a ?? "") + b);
        }
    }

    internal static class Easing
    {
        const float PI = (float)Math.PI;

        static float Pow(float x, float n)
        {
            return (float)Math.Pow(x, n);
        }

        static float OutBounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d;
            return n * t * t + 0.984375f;
        }

        static float PowEase(int kind, float t, float n)
        {
            if (kind == 0) return Pow(t, n);
            if (kind == 1) return 1f - Pow(1f - t, n);
            return t < 0.5f ? Pow(2f, n - 1f) * Pow(t, n) : 1f - Pow(-2f * t + 2f, n) / 2f;
        }

        internal static float Evaluate(Ease ease, float t)
        {
            const float c5 = 2f * PI / 4.5f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InQuad: return PowEase(0, t, 2);
                case Ease.InOutQuad: return PowEase(2, t, 2);
                case Ease.InOutCubic: return PowEase(2, t, 3);
                case Ease.InOutQuart: return PowEase(2, t, 4);
                case Ease.InExpo: return t <= 0f ? 0f : Pow(2f, 10f * t - 10f);
                case Ease.OutExpo: return t >= 1f ? 1f : 1f - Pow(2f, -10f * t);
                case Ease.InOutExpo:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? Pow(2f, 20f * t - 10f) / 2f : (2f - Pow(2f, -20f * t + 10f)) / 2f;
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.InOutCirc:
                    return t < 0.5f ? (1f - (float)Math.Sqrt(1f - 4f * t * t)) / 2f
                        : ((float)Math.Sqrt(1f - Pow(-2f * t + 2f, 2f)) + 1f) / 2f;
                case Ease.InOutElastic:
                    if (t <= 0f || t >= 1f) return t <= 0f ? 0f : 1f;
                    return t < 0.5f ? -(Pow(2f, 20f * t - 10f) * (float)Math.Sin((20f * t - 11.125f) * c5)) / 2f
                        : Pow(2f, -20f * t + 10f) * (float)Math.Sin((20f * t - 11.125f) * c5) / 2f + 1f;
                case Ease.OutBounce: return OutBounce(t);
                default: return PowEase(1, t, 2);
            }
        }
    }
}
