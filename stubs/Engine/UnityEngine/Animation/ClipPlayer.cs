// Stand-in for Unity's animation sampling: plays one clip on an object, applies its curves and sends its events.
using System;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
    internal sealed class ClipPlayer
    {
        private readonly Component _owner;
        private float _time;
        private float _lastEventTime;

        internal ClipPlayer(Component owner)
        {
            _owner = owner;
        }

        internal AnimationClip Clip { get; private set; }

        internal string Name { get; private set; }

        internal bool Playing { get; private set; }

        internal float Speed { get; set; } = 1f;

        internal void Play(AnimationClip clip, string name)
        {
            Clip = clip;
            Name = name;
            _time = 0f;
            _lastEventTime = -1f;
            Playing = clip != null;
            if (Playing)
            {
                Sample();
                FireEvents(0f);
                FinishIfDone();
            }
        }

        internal void Stop()
        {
            Playing = false;
        }

        internal void Advance(float deltaTime)
        {
            if (!Playing)
            {
                return;
            }
            _time += deltaTime * Speed;
            float length = Clip.length;
            // Only Loop repeats here, and PingPong ends like Once in FinishIfDone, whereas Unity
            // plays a PingPong clip forward and back.
            bool loop = Clip.wrapMode == WrapMode.Loop;
            if (loop && length > 0f && _time > length)
            {
                FireEvents(length);
                _time %= length;
                _lastEventTime = -1f;
            }
            Sample();
            FireEvents(Math.Min(_time, length));
            if (!loop)
            {
                FinishIfDone();
            }
        }

        private void FinishIfDone()
        {
            if (Playing && _time >= Clip.length && Clip.wrapMode != WrapMode.Loop && Clip.wrapMode != WrapMode.ClampForever)
            {
                Playing = false;
            }
        }

        private void FireEvents(float upTo)
        {
            AnimationClip clip = Clip;
            foreach (AnimationEvent e in clip.events)
            {
                if (e.time > _lastEventTime && e.time <= upTo && !string.IsNullOrEmpty(e.functionName))
                {
                    if (!Object.IsAlive(_owner) || !ReferenceEquals(Clip, clip))
                    {
                        return;
                    }
                    // The receiver gets the object, string or float parameter, or no argument, but
                    // never intParameter or the event itself, which Unity passes to a method that
                    // takes an int or an AnimationEvent.
                    object arg = e.objectReferenceParameter ?? (object)e.stringParameter;
                    if (!_owner.gameObject.Deliver(e.functionName, arg ?? e.floatParameter, false) && !_owner.gameObject.Deliver(e.functionName, null, false))
                    {
                        Debug.LogError($"'{_owner.name}' AnimationEvent '{e.functionName}' on animation '{Name}' has no receiver! Are you missing a component?");
                    }
                }
            }
            if (ReferenceEquals(Clip, clip))
            {
                _lastEventTime = Math.Max(_lastEventTime, upTo);
            }
        }

        private void Sample()
        {
            foreach (AnimationClip.Binding b in Clip._bindings)
            {
                Transform target = string.IsNullOrEmpty(b.Path) ? _owner.transform : _owner.transform.Find(b.Path);
                if (target == null)
                {
                    continue;
                }
                Component component = target.gameObject.GetComponent(b.Type);
                if (component != null)
                {
                    SetMember(component, b.Property, b.Curve.Evaluate(_time));
                }
            }
        }

        /// <summary>Sets "member" or "member.field" (a field of a struct such as localPosition.x) by reflection.</summary>
        private static void SetMember(object target, string path, float value)
        {
            string[] parts = path.Split('.');
            Type type = target.GetType();
            MemberInfo member = FindMember(type, parts[0]);
            if (member == null)
            {
                return;
            }
            if (parts.Length == 1)
            {
                SetValue(member, target, value);
                return;
            }
            object boxed = GetValue(member, target);
            if (boxed == null)
            {
                return;
            }
            FieldInfo field = boxed.GetType().GetField(parts[1]);
            if (field == null || field.FieldType != typeof(float))
            {
                return;
            }
            field.SetValue(boxed, value);
            SetValue(member, target, boxed);
        }

        private static MemberInfo FindMember(Type type, string name)
        {
            const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic;
            return (MemberInfo)type.GetProperty(name, flags) ?? (MemberInfo)type.GetField(name, flags)
                ?? type.GetProperties(flags).FirstOrDefault(p => string.Equals(p.Name, name, StringComparison.OrdinalIgnoreCase));
        }

        private static object GetValue(MemberInfo member, object target)
        {
            return member is PropertyInfo p ? (p.CanRead ? p.GetValue(target) : null) : ((FieldInfo)member).GetValue(target);
        }

        private static void SetValue(MemberInfo member, object target, object value)
        {
            Type type = member is PropertyInfo p ? p.PropertyType : ((FieldInfo)member).FieldType;
            object converted = type == typeof(float) || value.GetType() == type ? value : Convert.ChangeType(value, type);
            if (member is PropertyInfo property)
            {
                if (property.CanWrite)
                {
                    property.SetValue(target, converted);
                }
            }
            else
            {
                ((FieldInfo)member).SetValue(target, converted);
            }
        }
    }
}
