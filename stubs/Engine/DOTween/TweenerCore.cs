// Stand-in for DOTween's TweenerCore: reads and writes a value of type T1 through a getter and setter, blending plug values of type T2.
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        private readonly DOGetter<T1> _getter;
        private readonly DOSetter<T1> _setter;
        private readonly Func<T1, T2> _read;
        private readonly Func<T2, T2, float, T1> _blend;
        private T2 _startValue;
        private T2 _endValue;

        internal TweenerCore(UnityEngine.Object target, DOGetter<T1> getter, DOSetter<T1> setter, T2 endValue, float duration, Func<T1, T2> read, Func<T2, T2, float, T1> blend)
            : base(target, duration)
        {
            _getter = getter;
            _setter = setter;
            _endValue = endValue;
            _read = read;
            _blend = blend;
        }

        internal override void CaptureStart()
        {
            _startValue = _read(_getter());
        }

        internal override void SwapToFrom()
        {
            T2 current = _read(_getter());
            _startValue = _endValue;
            _endValue = current;
        }

        internal override void Apply(float easedFraction)
        {
            _setter(_blend(_startValue, _endValue, easedFraction));
        }
    }
}
