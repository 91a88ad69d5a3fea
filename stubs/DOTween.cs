// Stand-in for DOTween (DG.Tweening): a small working tween engine, written from how this code calls it.
// Tweens play from creation; the engine stand-in's frame loop advances them through DOTween.ManualUpdate.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>
    /// Unlike DOTween's Ease enum, which starts with Unset and has many more eases, this list
    /// begins at Linear, so the numbers behind the names do not match DOTween's.
    /// </summary>
    public enum Ease { Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InQuart, OutQuart, OutCirc, OutBack, InOutBack, OutBounce }

    public enum LoopType { Restart, Yoyo, Incremental }

    public abstract class Tween
    {
        public object id;
        public object target;
        internal bool isIndependentUpdate, isRelative, active = true, playing = true, started, complete;
        internal float duration, position;
        internal int loops = 1, completedLoops;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal Sequence parent;
        internal TweenCallback onComplete;

        internal float FullDuration => duration * loops;

        // Moves the tween on by dt seconds through its loops, firing callbacks on the way.
        internal void Advance(float dt)
        {
            if (!active || complete) return;
            if (!started)
            {
                started = true;
                Startup();
            }
            do
            {
                float from = position;
                if (dt >= duration - position)
                {
                    dt -= duration - position;
                    position = duration;
                }
                else
                {
                    position += dt;
                    dt = 0;
                }
                Render(from, position);
                if (!active || position < duration) return;
                completedLoops++;
                if (loops >= 0 && completedLoops >= loops)
                {
                    complete = true;
                    onComplete?.Invoke();
                    if (parent == null) Kill();
                    return;
                }
                NextLoop();
                position = 0;
            } while (dt > 0 && duration > 0);
        }

        internal virtual void Startup() { }
        internal abstract void Render(float from, float to);
        internal abstract void NextLoop();
        internal abstract void Shift();

        internal virtual void Reset(bool rewind)
        {
            completedLoops = 0;
            position = 0;
            complete = false;
        }

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = false;
            DOTween.tweens.Remove(this);
            OnKilled();
        }

        internal virtual void OnKilled() { }

        public void Complete()
        {
            if (loops < 0 || parent != null) return;
            while (active && !complete) Advance(float.MaxValue);
        }

        public void Pause() { playing = false; }
        public void Play() { playing = true; }

        public bool IsActive() => active;

        internal static float Evaluate(Ease e, float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, n = 7.5625f, d = 2.75f;
            float u = 1 - t;
            switch (e)
            {
                case Ease.InSine: return 1 - MathF.Cos(t * MathF.PI / 2);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2);
                case Ease.InOutSine: return (1 - MathF.Cos(t * MathF.PI)) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - u * u;
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - 2 * u * u;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - u * u * u;
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - u * u * u * u;
                case Ease.OutCirc: return MathF.Sqrt(1 - u * u);
                case Ease.OutBack: return 1 - (c1 + 1) * u * u * u + c1 * u * u;
                case Ease.InOutBack:
                    return t < 0.5f ? 2 * t * t * ((c2 + 1) * 2 * t - c2) : 1 + 2 * u * u * (c2 - (c2 + 1) * 2 * u);
                case Ease.OutBounce:
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                    if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                    t -= 2.625f / d;
                    return n * t * t + 0.984375f;
                default: return t;
            }
        }
    }

    public abstract class Tweener : Tween { }

    // A tweener over float, Vector3 or Color values.
    internal sealed class TweenerCore<T> : Tweener
    {
        readonly DOGetter<T> getter;
        readonly DOSetter<T> setter;
        internal T start, end;

        internal TweenerCore(DOGetter<T> getter, DOSetter<T> setter, T start, T end, float duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.start = start;
            this.end = end;
            this.duration = duration;
        }

        // a + b * k for the three value types
        static T Add(T a, T b, float k)
        {
            switch ((object)a)
            {
                case float f: return (T)(object)(f + (float)(object)b * k);
                case Vector3 v: Vector3 w = (Vector3)(object)b; return (T)(object)new Vector3(v.x + w.x * k, v.y + w.y * k, v.z + w.z * k);
                default: Color c = (Color)(object)a, e = (Color)(object)b; return (T)(object)new Color(c.r + e.r * k, c.g + e.g * k, c.b + e.b * k, c.a + e.a * k);
            }
        }

        internal override void Startup()
        {
            if (getter != null) start = getter();
            if (isRelative) end = Add(start, end, 1);
        }

        internal override void Render(float from, float to)
        {
            float t = duration > 0 ? to / duration : 1;
            if (loopType == LoopType.Yoyo && completedLoops % 2 == 1) t = 1 - t;
            setter(Add(start, Add(end, start, -1), Evaluate(ease, t)));
        }

        internal override void NextLoop()
        {
            if (loopType == LoopType.Incremental) Shift();
        }

        internal override void Shift()
        {
            T step = Add(end, start, -1);
            start = end;
            end = Add(end, step, 1);
        }

        internal override void Reset(bool rewind)
        {
            base.Reset(rewind);
            if (rewind && started) setter(start);
        }
    }

    // A callback placed in a sequence.
    internal sealed class CallbackTween : Tween
    {
        readonly TweenCallback callback;

        internal CallbackTween(TweenCallback callback) { this.callback = callback; }

        internal override void Render(float from, float to) { callback?.Invoke(); }
        internal override void NextLoop() { }
        internal override void Shift() { }
    }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween)> items = new List<(float at, Tween tween)>();
        float lastAt;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastAt, t);

        public Sequence Insert(float atPosition, Tween t)
        {
            DOTween.tweens.Remove(t);
            t.parent = this;
            if (t.loops < 0) t.loops = 1;
            items.Add((atPosition, t));
            lastAt = atPosition;
            duration = Math.Max(duration, atPosition + t.FullDuration);
            return this;
        }

        public Sequence AppendInterval(float interval)
        {
            lastAt = duration;
            duration += interval;
            return this;
        }

        public Sequence AppendCallback(TweenCallback callback) => Insert(duration, new CallbackTween(callback));

        internal override void Render(float from, float to)
        {
            for (int i = 0; i < items.Count && active; i++)
            {
                (float at, Tween t) = items[i];
                if (to >= at && !t.complete) t.Advance(to >= duration ? float.MaxValue : to - Math.Max(from, at));
            }
        }

        // Yoyo sequences play forward again, as Restart.
        internal override void NextLoop()
        {
            for (int i = items.Count - 1; i >= 0; i--)
            {
                if (loopType == LoopType.Incremental) items[i].tween.Shift();
                items[i].tween.Reset(loopType != LoopType.Incremental);
            }
        }

        internal override void Shift()
        {
            foreach ((float at, Tween t) in items) t.Shift();
        }

        internal override void Reset(bool rewind)
        {
            base.Reset(rewind);
            for (int i = items.Count - 1; i >= 0; i--) items[i].tween.Reset(rewind);
        }

        internal override void OnKilled()
        {
            foreach ((float at, Tween t) in items) t.Kill();
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        static T Add<T>(T t) where T : Tween
        {
            tweens.Add(t);
            return t;
        }

        public static Sequence Sequence() => Add(new Sequence());

        public static Tweener To(DOSetter<float> setter, float startValue, float endValue, float duration) => Add(new TweenerCore<float>(null, setter, startValue, endValue, duration));
        public static Tweener To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) => Add(new TweenerCore<float>(getter, setter, default, endValue, duration));
        public static Tweener To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration) => Add(new TweenerCore<Vector3>(getter, setter, default, endValue, duration));
        public static Tweener To(DOGetter<Color> getter, DOSetter<Color> setter, Color endValue, float duration) => Add(new TweenerCore<Color>(getter, setter, default, endValue, duration));

        static bool Is(Tween t, object targetOrId) => targetOrId != null && (targetOrId.Equals(t.id) || targetOrId.Equals(t.target));

        public static int Kill(object targetOrId, bool complete = false)
        {
            List<Tween> found = tweens.FindAll(t => Is(t, targetOrId));
            found.ForEach(t => t.Kill(complete));
            return found.Count;
        }

        /// <summary>
        /// DOTween's PauseAll and PlayAll return how many tweens they changed; these return nothing
        /// and set the flag on every tween still listed, which leaves out tweens nested in
        /// sequences.
        /// </summary>
        public static void PauseAll() { tweens.ForEach(t => t.playing = false); }
        public static void PlayAll() { tweens.ForEach(t => t.playing = true); }

        public static bool IsTweening(object targetOrId) => tweens.Exists(t => Is(t, targetOrId));

        /// <summary>
        /// DOTween's ManualUpdate moves only tweens set to the manual update type; this one
        /// advances every playing top-level tween, passing the unscaled delta to those given
        /// SetUpdate(true) and the scaled one to the rest, and each sequence then drives its own
        /// children.
        /// </summary>
        public static void ManualUpdate(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (t.active && t.playing && t.parent == null) t.Advance(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }
    }

    public static class TweenSettingsExtensions
    {
        // Like DOTween, these leave a null or killed tween alone.
        static T With<T>(T t, Action<T> set) where T : Tween
        {
            if (t != null && t.active) set(t);
            return t;
        }

        public static T SetEase<T>(this T t, Ease ease) where T : Tween => With(t, x => x.ease = ease);
        public static T SetId<T>(this T t, object id) where T : Tween => With(t, x => x.id = id);
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween => With(t, x => x.isIndependentUpdate = isIndependentUpdate);
        /// <summary>
        /// DOTween ignores SetLoops once a tween has started; here it still changes the loop count
        /// and type of any live tween, even in mid-play.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween => With(t, x => { x.loops = loops == 0 ? 1 : loops; x.loopType = loopType; });
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween => With(t, x => x.isRelative = isRelative);
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween => With(t, x => x.onComplete = action);
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Tweener tween = DOTween.To(() => target.localScale, v => target.localScale = v, new Vector3(endValue, endValue, endValue), duration);
            tween.target = target;
            return tween;
        }
    }
}
