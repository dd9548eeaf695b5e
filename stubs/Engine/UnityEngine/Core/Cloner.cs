// Stand-in for Unity's Instantiate: deep copy of a GameObject tree and its serialized fields, references inside the tree pointing at the copies.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine.Events;

namespace UnityEngine
{
    internal static class Cloner
    {
        private const int MaxDepth = 16;

        internal static Object Instantiate(Object original, Transform parent, bool worldPositionStays, Vector3? position, Quaternion? rotation)
        {
            if (!Object.IsAlive(original))
            {
                throw new ArgumentException("The Object you want to instantiate is null.");
            }
            GameObject source = original as GameObject ?? (original as Component)?.gameObject;
            if (source == null)
            {
                return CloneAsset(original);
            }
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance);
            List<(Component from, Component to)> pairs = new List<(Component, Component)>();
            GameObject clone;
            Lifecycle.Suspend();
            try
            {
                clone = CloneTree(source, null, map, pairs);
                clone.name = source.name + "(Clone)";
                foreach ((Component from, Component to) in pairs)
                {
                    CopyFields(from, to, map, SerializedFields.IsEngineType(from.GetType()));
                }
                if (parent != null)
                {
                    clone.transform.SetParent(parent, worldPositionStays);
                }
                if (position.HasValue)
                {
                    clone.transform.position = position.Value;
                }
                if (rotation.HasValue)
                {
                    clone.transform.rotation = rotation.Value;
                }
            }
            finally
            {
                Lifecycle.Resume();
            }
            Lifecycle.Refresh(clone);
            return original is GameObject ? clone : (Object)map[original];
        }

        private static GameObject CloneTree(GameObject source, Transform parent, Dictionary<object, object> map, List<(Component, Component)> pairs)
        {
            GameObject clone = new GameObject(source.name);
            clone._activeSelf = source._activeSelf;
            clone.layer = source.layer;
            clone.tag = source.tag;
            map[source] = clone;
            Transform from = source.transform;
            Transform to = from is RectTransform ? clone.AddComponent<RectTransform>() : clone.transform;
            map[from] = to;
            to.localPosition = from.localPosition;
            to.localRotation = from.localRotation;
            to.localScale = from.localScale;
            if (from is RectTransform rectFrom && to is RectTransform rectTo)
            {
                rectTo.sizeDelta = rectFrom.sizeDelta;
                rectTo.anchorMin = rectFrom.anchorMin;
                rectTo.anchorMax = rectFrom.anchorMax;
                rectTo.pivot = rectFrom.pivot;
            }
            if (parent != null)
            {
                SceneObjects.RemoveRoot(clone);
                to._parent = parent;
                parent._children.Add(to);
            }
            foreach (Component c in source._components.ToArray())
            {
                if (c is Transform || !Object.IsAlive(c))
                {
                    continue;
                }
                Component copy = (Component)Activator.CreateInstance(c.GetType(), true);
                copy._gameObject = clone;
                clone._components.Add(copy);
                if (copy is Behaviour b)
                {
                    b._enabled = ((Behaviour)c)._enabled;
                    Lifecycle.Register(b);
                }
                map[c] = copy;
                pairs.Add((c, copy));
            }
            foreach (Transform child in from._children.ToArray())
            {
                CloneTree(child.gameObject, to, map, pairs);
            }
            return clone;
        }

        private static Object CloneAsset(Object original)
        {
            Object copy = (Object)Activator.CreateInstance(original.GetType(), true);
            Dictionary<object, object> map = new Dictionary<object, object>(ReferenceEqualityComparer.Instance) { [original] = copy };
            CopyFields(original, copy, map, true);
            copy.name = original.name + "(Clone)";
            return copy;
        }

        internal static void CopyFields(object from, object to, Dictionary<object, object> map, bool allOfEngine)
        {
            foreach (FieldInfo f in SerializedFields.Of(from.GetType(), allOfEngine))
            {
                bool engineField = allOfEngine && SerializedFields.IsEngineType(f.DeclaringType);
                if (!SerializedFields.IsSerializable(f.FieldType, engineField))
                {
                    continue;
                }
                object value = f.GetValue(from);
                if (value is UnityEventBase source)
                {
                    UnityEventBase target = f.GetValue(to) as UnityEventBase ?? (UnityEventBase)Activator.CreateInstance(value.GetType(), true);
                    target.CopyListeners(source, o => map.TryGetValue(o, out object m) ? m : o);
                    f.SetValue(to, target);
                    continue;
                }
                f.SetValue(to, CopyValue(value, map, engineField, 0));
            }
        }

        private static object CopyValue(object value, Dictionary<object, object> map, bool allOfEngine, int depth)
        {
            // A null stays null in the copy, also for a field of a plain [Serializable] class,
            // which Unity's serializer fills with a new instance unless the field is
            // [SerializeReference].
            if (value == null)
            {
                return null;
            }
            Type type = value.GetType();
            if (value is Object o)
            {
                return map.TryGetValue(o, out object mapped) ? mapped : o;
            }
            if (type.IsPrimitive || type.IsEnum || value is string || value is decimal)
            {
                return value;
            }
            if (depth > MaxDepth)
            {
                return null;
            }
            if (value is Array array)
            {
                Array copy = Array.CreateInstance(type.GetElementType(), array.Length);
                for (int i = 0; i < array.Length; i++)
                {
                    copy.SetValue(CopyValue(array.GetValue(i), map, allOfEngine, depth + 1), i);
                }
                return copy;
            }
            if (SerializedFields.IsListType(type))
            {
                IList copy = (IList)Activator.CreateInstance(type);
                foreach (object item in (IList)value)
                {
                    copy.Add(CopyValue(item, map, allOfEngine, depth + 1));
                }
                return copy;
            }
            // A dictionary that reaches here is copied entry by entry, whereas Unity's serializer
            // does not copy Dictionary fields.
            if (SerializedFields.IsDictionaryType(type))
            {
                IDictionary copy = (IDictionary)Activator.CreateInstance(type);
                foreach (DictionaryEntry entry in (IDictionary)value)
                {
                    copy[CopyValue(entry.Key, map, allOfEngine, depth + 1)] = CopyValue(entry.Value, map, allOfEngine, depth + 1);
                }
                return copy;
            }
            if (value is AnimationCurve curve)
            {
                return new AnimationCurve(curve.keys);
            }
            if (type.IsValueType && SerializedFields.IsEngineType(type))
            {
                return value;
            }
            object result = type.IsValueType ? Activator.CreateInstance(type) : CreateInstance(type);
            foreach (FieldInfo f in SerializedFields.Of(type, false))
            {
                if (SerializedFields.IsSerializable(f.FieldType, false))
                {
                    f.SetValue(result, CopyValue(f.GetValue(value), map, allOfEngine, depth + 1));
                }
            }
            return result;
        }

        internal static object CreateInstance(Type type)
        {
            try
            {
                return Activator.CreateInstance(type, true);
            }
            catch (MissingMethodException)
            {
                return RuntimeHelpers.GetUninitializedObject(type);
            }
        }
    }
}
