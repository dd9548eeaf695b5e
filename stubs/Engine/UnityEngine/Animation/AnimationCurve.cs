// Stand-in for Unity's AnimationCurve: keyframes evaluated by cubic Hermite interpolation, clamped outside the keys.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    [Serializable]
    public class AnimationCurve
    {
        private List<Keyframe> _keys;

        public AnimationCurve(params Keyframe[] keys)
        {
            _keys = (keys ?? Array.Empty<Keyframe>()).OrderBy(k => k.time).ToList();
        }

        public AnimationCurve() : this(Array.Empty<Keyframe>())
        {
        }

        public Keyframe[] keys
        {
            get { return _keys.ToArray(); }
            set { _keys = (value ?? Array.Empty<Keyframe>()).OrderBy(k => k.time).ToList(); }
        }

        public int length => _keys.Count;

        public Keyframe this[int index] => _keys[index];

        public int AddKey(float time, float value) => AddKey(new Keyframe(time, value));

        /// <summary>
        /// A key at a time already in the curve is inserted after the existing one and its index
        /// returned, whereas Unity adds nothing and returns -1.
        /// </summary>
        public int AddKey(Keyframe key)
        {
            int index = _keys.FindIndex(k => k.time > key.time);
            if (index < 0)
            {
                index = _keys.Count;
            }
            _keys.Insert(index, key);
            return index;
        }

        public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            float tangent = timeEnd == timeStart ? 0f : (valueEnd - valueStart) / (timeEnd - timeStart);
            return new AnimationCurve(new Keyframe(timeStart, valueStart, 0f, tangent), new Keyframe(timeEnd, valueEnd, tangent, 0f));
        }

        public static AnimationCurve EaseInOut(float timeStart, float valueStart, float timeEnd, float valueEnd)
        {
            return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
        }

        public float Evaluate(float time)
        {
            if (_keys.Count == 0)
            {
                return 0f;
            }
            // Before the first key and after the last, the curve always holds the end key's value,
            // because this stub has no preWrapMode or postWrapMode; Unity can also loop or
            // ping-pong there.
            if (time <= _keys[0].time)
            {
                return _keys[0].value;
            }
            Keyframe last = _keys[_keys.Count - 1];
            if (time >= last.time)
            {
                return last.value;
            }
            int i = 1;
            while (_keys[i].time < time)
            {
                i++;
            }
            Keyframe a = _keys[i - 1];
            Keyframe b = _keys[i];
            float dt = b.time - a.time;
            if (dt <= 0f)
            {
                return b.value;
            }
            if (float.IsInfinity(a.outTangent) || float.IsInfinity(b.inTangent))
            {
                return a.value;
            }
            float t = (time - a.time) / dt;
            float t2 = t * t;
            float t3 = t2 * t;
            float h00 = 2f * t3 - 3f * t2 + 1f;
            float h10 = t3 - 2f * t2 + t;
            float h01 = -2f * t3 + 3f * t2;
            float h11 = t3 - t2;
            return h00 * a.value + h10 * dt * a.outTangent + h01 * b.value + h11 * dt * b.inTangent;
        }

        internal float EndTime => _keys.Count == 0 ? 0f : _keys[_keys.Count - 1].time;
    }
}
