// Stand-in for DOTween's Tween: the clock of a tween or sequence (delay, loops, completion, kill) driven by the frames.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal float Delay;
        internal int Loops = 1;
        internal LoopType LoopKind = LoopType.Restart;
        internal Ease EaseKind;
        internal AnimationCurve EaseCurve;
        internal bool AutoKill = true;
        internal bool Playing = true;
        internal bool Active = true;
        internal bool IsNested;
        internal bool IsComplete;
        internal bool Rendered;
        internal float Position;
        internal TweenCallback OnCompleteAction;
        internal UnityEngine.Object Target;

        internal Tween(Ease defaultEase)
        {
            EaseKind = defaultEase;
            DOTween.Register(this);
        }

        internal abstract float Duration { get; }

        internal float FullDuration
        {
            get
            {
                if (Duration <= 0f)
                {
                    return Delay;
                }
                return Loops < 0 ? float.PositiveInfinity : Delay + Duration * Loops;
            }
        }

        internal bool TargetLost
        {
            get { return !ReferenceEquals(Target, null) && Target == null; }
        }

        internal void Tick(float deltaTime)
        {
            if (!Active || !Playing || IsNested)
            {
                return;
            }
            if (TargetLost)
            {
                Deactivate();
                return;
            }
            Goto(Position + deltaTime);
            if (Active && IsComplete)
            {
                Playing = false;
                if (AutoKill)
                {
                    Deactivate();
                }
            }
        }

        internal void Goto(float position)
        {
            if (!Active)
            {
                return;
            }
            float full = FullDuration;
            position = Math.Max(0f, Math.Min(position, full));
            Position = position;
            if (position < Delay)
            {
                return;
            }
            float duration = Duration;
            int loop = 0;
            float local = duration;
            if (duration > 0f)
            {
                float elapsed = position - Delay;
                loop = (int)(elapsed / duration);
                local = elapsed - loop * duration;
                if (Loops >= 0 && loop >= Loops)
                {
                    loop = Loops - 1;
                    local = duration;
                }
            }
            Rendered = true;
            Render(loop, local);
            if (Active && !IsComplete && position >= full)
            {
                IsComplete = true;
                Call(OnCompleteAction);
            }
        }

        internal void DoKill(bool complete)
        {
            if (!Active || IsNested)
            {
                return;
            }
            if (complete && Loops >= 0 && !IsComplete)
            {
                Goto(FullDuration);
            }
            Deactivate();
        }

        internal virtual void Deactivate()
        {
            Active = false;
            Playing = false;
            DOTween.Unregister(this);
        }

        internal virtual void Rewind()
        {
            Position = 0f;
            IsComplete = false;
        }

        internal float Evaluate(float fraction)
        {
            if (EaseCurve != null)
            {
                return EaseCurve.Evaluate(fraction);
            }
            return EaseFunctions.Evaluate(EaseKind, fraction);
        }

        internal bool IsBackwards(int loop)
        {
            return LoopKind == LoopType.Yoyo && loop % 2 == 1;
        }

        internal abstract void Render(int loop, float local);

        internal static void Call(TweenCallback callback)
        {
            if (callback == null)
            {
                return;
            }
            try
            {
                callback();
            }
            catch (Exception e)
            {
                Debug.LogWarning("DOTween: an error inside a tween callback was caught: " + e);
            }
        }
    }
}
