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

    class FloatTweener : Tweener
    {
        readonly Func<float> getter;
        readonly Action<float> setter;
        readonly float end;
        float start;

        internal FloatTweener(UnityEngine.Object target, Func<float> getter, Action<float> setter, float end, float duration) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
        }

        protected override void Capture()
        {
            start = getter();
        }

        protected override void Apply(float f)
        {
            setter(start + (end - start) * f);
        }
    }

    class Vector3Tweener : Tweener
    {
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Vector3 end;
        Vector3 start;

        internal Vector3Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Vector3 end, float duration) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
        }

        protected override void Capture()
        {
            start = getter();
        }

        protected override void Apply(float f)
        {
            setter(start + (end - start) * f);
        }
    }

    class ColorTweener : Tweener
    {
        readonly Func<Color> getter;
        readonly Action<Color> setter;
        readonly Color end;
        Color start;

        internal ColorTweener(UnityEngine.Object target, Func<Color> getter, Action<Color> setter, Color end, float duration) : base(target, duration)
        {
            this.getter = getter;
            this.setter = setter;
            this.end = end;
        }

        protected override void Capture()
        {
            start = getter();
        }

        protected override void Apply(float f)
        {
            setter(new Color(start.r + (end.r - start.r) * f, start.g + (end.g - start.g) * f, start.b + (end.b - start.b) * f, start.a + (end.a - start.a) * f));
        }
    }
}
