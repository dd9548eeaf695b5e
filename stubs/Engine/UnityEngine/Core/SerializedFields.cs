// Stand-in for Unity's serialization rules: which fields of a script are serialized, and which values can be.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class SerializedFields
    {
        private const BindingFlags Declared = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
        private static readonly Assembly _engine = typeof(Object).Assembly;
        private static readonly Type[] _engineBases =
        {
            typeof(Object), typeof(Component), typeof(Behaviour), typeof(MonoBehaviour), typeof(GameObject), typeof(Transform), typeof(RectTransform),
        };
        private static readonly Dictionary<(Type, bool), FieldInfo[]> _cache = new Dictionary<(Type, bool), FieldInfo[]>();

        /// <summary>
        /// Serialized fields of a type and its bases: public or [SerializeField], not static/readonly/[NonSerialized].
        /// With allOfEngine, fields declared by stand-in components themselves count too (their state is what Unity would serialize).
        /// </summary>
        internal static FieldInfo[] Of(Type type, bool allOfEngine)
        {
            lock (_cache)
            {
                if (_cache.TryGetValue((type, allOfEngine), out FieldInfo[] found))
                {
                    return found;
                }
                List<FieldInfo> fields = new List<FieldInfo>();
                for (Type t = type; t != null && t != typeof(object); t = t.BaseType)
                {
                    if (_engineBases.Contains(t))
                    {
                        continue;
                    }
                    bool engineType = allOfEngine && t.Assembly == _engine;
                    foreach (FieldInfo f in t.GetFields(Declared))
                    {
#pragma warning disable SYSLIB0050
                        if (f.IsStatic || f.IsLiteral || (f.Attributes & FieldAttributes.NotSerialized) != 0)
#pragma warning restore SYSLIB0050
                        {
                            continue;
                        }
                        if (engineType || (!f.IsInitOnly && (f.IsPublic || f.IsDefined(typeof(SerializeField), true))))
                        {
                            fields.Add(f);
                        }
                    }
                }
                found = fields.ToArray();
                _cache[(type, allOfEngine)] = found;
                return found;
            }
        }

        internal static bool IsEngineType(Type type) => type.Assembly == _engine;

        internal static bool IsListType(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(List<>);

        internal static bool IsDictionaryType(Type type) => type.IsGenericType && type.GetGenericTypeDefinition() == typeof(Dictionary<,>);

        /// <summary>Whether values of the type are serialized (and so copied by Instantiate).</summary>
        internal static bool IsSerializable(Type type, bool allowDictionary)
        {
            if (type.IsPrimitive || type.IsEnum || type == typeof(string) || type == typeof(decimal))
            {
                return true;
            }
            if (typeof(Object).IsAssignableFrom(type) || typeof(UnityEventBase).IsAssignableFrom(type))
            {
                return true;
            }
            if (type.IsArray)
            {
                // Unity does not serialize arrays or lists nested inside other arrays or lists,
                // but this recursion accepts them, so an array of arrays counts as serializable
                // here.
                return type.GetArrayRank() == 1 && IsSerializable(type.GetElementType(), allowDictionary);
            }
            if (IsListType(type))
            {
                return IsSerializable(type.GetGenericArguments()[0], allowDictionary);
            }
            if (IsDictionaryType(type))
            {
                // Unity's serializer never stores a Dictionary; here one counts when
                // allowDictionary is set and both type arguments qualify.
                return allowDictionary && type.GetGenericArguments().All(a => IsSerializable(a, true));
            }
            if (type.IsValueType)
            {
                // Unity serializes a custom struct only when it is marked [Serializable]; this
                // stub accepts any value type that is not a pointer.
                return !type.IsPointer;
            }
            if (type.IsAbstract || type.IsInterface || typeof(Delegate).IsAssignableFrom(type) || type.IsGenericTypeDefinition)
            {
                return false;
            }
#pragma warning disable SYSLIB0050
            return (type.Attributes & TypeAttributes.Serializable) != 0 || type == typeof(AnimationCurve);
#pragma warning restore SYSLIB0050
        }
    }
}
