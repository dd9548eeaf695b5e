// Stand-in for DOTween's DOTween class: makes sequences and generic tweens and advances every playing tween once a frame.
using System.Collections.Generic;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Options;
using UnityEngine;

namespace DG.Tweening
{
    public class DOTween
    {
        private static readonly List<Tween> _running = new List<Tween>();
        private static bool _hooked;

        public static Sequence Sequence()
        {
            return new Sequence();
        }

        public static TweenerCore<float, float, FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
        {
            return new TweenerCore<float, float, FloatOptions>(null, getter, setter, endValue, duration, value => value, (from, to, t) => from + (to - from) * t);
        }

        internal static void Register(Tween tween)
        {
            if (!_hooked)
            {
                _hooked = true;
                Host.Ticked += Update;
                Host.Resetting += Clear;
            }
            _running.Add(tween);
        }

        internal static void Unregister(Tween tween)
        {
            _running.Remove(tween);
        }

        private static void Clear()
        {
            foreach (Tween tween in _running.ToArray())
            {
                tween.Deactivate();
            }
            _running.Clear();
        }

        private static void Update()
        {
            if (_running.Count == 0)
            {
                return;
            }
            // Tweens advance by Time.deltaTime alone here, with no time scale, unlike DOTween,
            // which also applies its global and per-tween timeScale.
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in _running.ToArray())
            {
                tween.Tick(deltaTime);
            }
        }
    }
}
