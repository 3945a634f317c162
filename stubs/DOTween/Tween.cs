// Stands in for DOTween's Tween/Tweener, Ease and TweenCallback: a tween moving one value over simulated time.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Enums;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    /// <summary>
    /// Only these ten eases exist in this stub. DOTween's Ease enum offers many more, such as the
    /// sine, quart and bounce families.
    /// </summary>
    public enum Ease
    {
        Linear,
        OutQuad,
        InCubic,
        OutCubic,
        InExpo,
        OutExpo,
        OutCirc,
        InBack,
        OutBack,
        OutElastic
    }

    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal int loops = 1;
        internal Ease easeType = Ease.OutQuad;
        internal bool isIndependentUpdate;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onStepComplete;
        internal TweenCallback onComplete;
        internal TweenState state;
        float elapsed;
        int completedLoops;

        protected Tween(object target, float duration)
        {
            this.target = target;
            this.duration = duration;
            TweenManager.Add(this);
        }

        // Reads the start value; called when the delay is over.
        protected abstract void Begin();

        protected abstract void Apply(float easedPosition);

        internal void Update(float deltaTime)
        {
            if (target is UnityEngine.Object o && o == null)
            {
                state = TweenState.Finished;
                return;
            }
            elapsed += deltaTime;
            if (elapsed < delay)
            {
                return;
            }
            if (state == TweenState.Waiting)
            {
                state = TweenState.Playing;
                Begin();
                onStart?.Invoke();
            }
            while (state == TweenState.Playing)
            {
                float position = elapsed - delay - completedLoops * duration;
                if (position < duration)
                {
                    Apply(Evaluate(position / duration));
                    onUpdate?.Invoke();
                    return;
                }
                Apply(Evaluate(1));
                completedLoops++;
                if (loops >= 0 && completedLoops >= Math.Max(loops, 1))
                {
                    onUpdate?.Invoke();
                    onStepComplete?.Invoke();
                    state = TweenState.Finished;
                    onComplete?.Invoke();
                    return;
                }
                onStepComplete?.Invoke();
                if (duration <= 0)
                {
                    return;
                }
            }
        }

        /// <summary>
        /// DOTween also raises an OnKill callback when a tween is killed. This stub has no such
        /// callback, so only onComplete can run here.
        /// </summary>
        internal void Kill(bool complete)
        {
            if (complete && state != TweenState.Finished)
            {
                if (state == TweenState.Waiting)
                {
                    Begin();
                }
                Apply(Evaluate(1));
                state = TweenState.Finished;
                onComplete?.Invoke();
            }
            state = TweenState.Finished;
        }

        float Evaluate(float t)
        {
            const float s = 1.70158f;
            switch (easeType)
            {
                case Ease.OutQuad:
                    return t * (2 - t);
                case Ease.InCubic:
                    return t * t * t;
                case Ease.OutCubic:
                    return (t - 1) * (t - 1) * (t - 1) + 1;
                case Ease.InExpo:
                    return t <= 0 ? 0 : MathF.Pow(2, 10 * (t - 1));
                case Ease.OutExpo:
                    return t >= 1 ? 1 : 1 - MathF.Pow(2, -10 * t);
                case Ease.OutCirc:
                    return MathF.Sqrt(1 - (t - 1) * (t - 1));
                case Ease.InBack:
                    return t * t * ((s + 1) * t - s);
                case Ease.OutBack:
                    return (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s) + 1;
                case Ease.OutElastic:
                    return t <= 0 || t >= 1 ? t : MathF.Pow(2, -10 * t) * MathF.Sin((t - 0.075f) * 2 * MathF.PI / 0.3f) + 1;
                default:
                    return t;
            }
        }
    }

    public class Tweener : Tween
    {
        readonly Func<Action<float>> begin;
        Action<float> apply;

        // begin reads the start value and returns what sets the value at an eased position (0 start, 1 end).
        internal Tweener(object target, float duration, Func<Action<float>> begin) : base(target, duration)
        {
            this.begin = begin;
        }

        protected override void Begin()
        {
            apply = begin();
        }

        protected override void Apply(float easedPosition)
        {
            apply(easedPosition);
        }
    }
}
