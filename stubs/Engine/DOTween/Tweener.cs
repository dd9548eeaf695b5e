// Stand-in for DOTween's Tweener: a tween of one value that reads its start when it begins and eases to its end.
using System;
using UnityEngine;

namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        private readonly float _duration;
        private bool _startupDone;
        private bool _isFrom;
        private bool _broken;

        internal Tweener(UnityEngine.Object target, float duration)
            : base(Ease.OutQuad)
        {
            Target = target;
            _duration = Math.Max(0f, duration);
        }

        internal override float Duration
        {
            get { return _duration; }
        }

        internal void MakeFrom()
        {
            if (_startupDone || TargetLost)
            {
                return;
            }
            _isFrom = true;
            SwapToFrom();
            Apply(Evaluate(0f));
        }

        internal override void Render(int loop, float local)
        {
            if (_broken || TargetLost)
            {
                return;
            }
            float fraction = _duration > 0f ? local / _duration : 1f;
            if (IsBackwards(loop))
            {
                fraction = 1f - fraction;
            }
            try
            {
                if (!_startupDone)
                {
                    _startupDone = true;
                    if (!_isFrom)
                    {
                        CaptureStart();
                    }
                }
                Apply(Evaluate(fraction));
            }
            catch (Exception e)
            {
                _broken = true;
                Debug.LogWarning("DOTween: a tween's target could not be set and the tween stops: " + e.Message);
                if (!IsNested)
                {
                    Deactivate();
                }
            }
        }

        internal override void Rewind()
        {
            if (_startupDone && !_broken && !TargetLost)
            {
                Apply(Evaluate(0f));
            }
            base.Rewind();
        }

        internal abstract void CaptureStart();

        internal abstract void SwapToFrom();

        internal abstract void Apply(float easedFraction);
    }
}
