// Stand-in for Unity's AnimationClip: curves bound to component members, events, and a length.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    /// <summary>
    /// A clip's length is the latest curve key or event time unless set; the setter is a stand-in seam for clips that the
    /// start registers without curves (e.g. the podium's clips, which only take time).
    /// </summary>
    public sealed class AnimationClip : Object
    {
        internal sealed class Binding
        {
            internal string Path;
            internal Type Type;
            internal string Property;
            internal AnimationCurve Curve;
        }

        internal readonly List<Binding> _bindings = new List<Binding>();
        internal readonly List<AnimationEvent> _events = new List<AnimationEvent>();
        private float? _length;

        public bool legacy { get; set; }

        public WrapMode wrapMode { get; set; }

        public float frameRate { get; set; } = 60f;

        public float length
        {
            get
            {
                if (_length.HasValue)
                {
                    return _length.Value;
                }
                float curves = _bindings.Count == 0 ? 0f : _bindings.Max(b => b.Curve.EndTime);
                float events = _events.Count == 0 ? 0f : _events.Max(e => e.time);
                return Math.Max(curves, events);
            }
            set { _length = value; }
        }

        public AnimationEvent[] events
        {
            get { return _events.OrderBy(e => e.time).ToArray(); }
            set
            {
                _events.Clear();
                _events.AddRange(value ?? Array.Empty<AnimationEvent>());
            }
        }

        public void AddEvent(AnimationEvent evt) => _events.Add(evt);

        public void SetCurve(string relativePath, Type type, string propertyName, AnimationCurve curve)
        {
            _bindings.RemoveAll(b => b.Path == relativePath && b.Type == type && b.Property == propertyName);
            if (curve != null)
            {
                _bindings.Add(new Binding { Path = relativePath ?? "", Type = type, Property = propertyName, Curve = curve });
            }
        }

        public void ClearCurves() => _bindings.Clear();
    }
}
