// Stand-in for DOTween's Tweener: moves one value from where it is when the tween starts to its end value over
// the duration, through the ease, then calls OnComplete.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tweener
    {
        internal readonly UnityEngine.Object target;
        internal readonly float duration;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        float elapsed;
        bool started;

        protected Tweener(UnityEngine.Object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            DOTween.Add(this);
        }

        public Tweener SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tweener OnComplete(TweenCallback action)
        {
            onComplete = action;
            return this;
        }

        /// <summary>
        /// Moves the tween on by dt seconds; true once it has finished (or its target is gone).
        /// </summary>
        internal bool Advance(float dt)
        {
            if (target == null) return true;
            if (!started)
            {
                started = true;
                Capture();
            }
            elapsed += dt;
            bool done = elapsed >= duration;
            Apply(done ? 1f : EaseCurve.Evaluate(ease, elapsed / duration));
            if (done && onComplete != null) onComplete();
            return done;
        }

        protected abstract void Capture();

        /// <summary>
        /// Sets the value at the eased fraction f: 0 is the start value, 1 the end value.
        /// </summary>
        protected abstract void Apply(float f);
    }

    // A tween of one value of type T; lerp gives the value at the fraction f from a to b.
    class ValueTweener<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly T end;
        readonly Func<T, T, float, T> lerp;
        T start;

        internal ValueTweener(UnityEngine.Object target, Func<T> getter, Action<T> setter, T end, float duration, Func<T, T, float, T> lerp) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
            this.lerp = lerp;
        }

        protected override void Capture()
        {
            start = getter();
        }

        protected override void Apply(float f)
        {
            setter(lerp(start, end, f));
        }
    }

    class FloatTweener : ValueTweener<float>
    {
        internal FloatTweener(UnityEngine.Object target, Func<float> getter, Action<float> setter, float end, float duration)
            : base(target, getter, setter, end, duration, (a, b, f) => a + (b - a) * f) { }
    }

    class Vector3Tweener : ValueTweener<Vector3>
    {
        internal Vector3Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration)
            : base(target, getter, setter, end, duration, (a, b, f) => a + (b - a) * f) { }
    }

    class ColorTweener : ValueTweener<Color>
    {
        internal ColorTweener(UnityEngine.Object target, Func<Color> getter, Action<Color> setter, Color end, float duration)
            : base(target, getter, setter, end, duration, (a, b, f) => new Color(a.r + (b.r - a.r) * f, a.g + (b.g - a.g) * f, a.b + (b.b - a.b) * f, a.a + (b.a - a.a) * f)) { }
    }
}
