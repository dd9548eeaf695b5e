// Stand-in for the scene file's wiring: fills the serialized references that a scene builder left null, as DESIGN.md describes.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.Audio;
using UnityEngine.UI;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Unlike Unity, which leaves an unassigned serialized reference null, fills every null Object
    /// field of the new scene's components except fields whose names end in prefab. Art and mixer
    /// types get blank assets, and GameObject and Transform fields get new children. Other
    /// component fields take the nearest builder-made match on the object or its parents, then the
    /// only builder-made match among the candidates. Failing that, they get a new child holding a
    /// concrete type, which is queued and filled in turn, up to four levels deep. Null
    /// one-dimensional arrays and null lists become empty ones.
    /// </summary>
    internal static class ReferenceFiller
    {
        private const int MaxDepth = 4;

        private static HashSet<Component> _builderMade = new HashSet<Component>();

        /// <summary>Fills the components under the roots; "the single one" is looked for among the candidates' objects. Only components that were there before filling began (the builder's) are picked by the parent and single-one rules; the filler's own children are never shared.</summary>
        internal static void Fill(IEnumerable<GameObject> roots, Func<IEnumerable<GameObject>> candidates)
        {
            Queue<(Component component, int depth)> work = new Queue<(Component, int)>();
            _builderMade = new HashSet<Component>(candidates().SelectMany(go => go._components));
            foreach (GameObject go in roots.SelectMany(r => r.transform.Subtree()).ToList())
            {
                foreach (Component c in go._components.ToArray())
                {
                    _builderMade.Add(c);
                    if (!(c is Transform))
                    {
                        work.Enqueue((c, 0));
                    }
                }
            }
            while (work.Count > 0)
            {
                (Component component, int depth) = work.Dequeue();
                if (Object.IsAlive(component))
                {
                    FillComponent(component, depth, candidates, work);
                }
            }
        }

        private static void FillComponent(Component owner, int depth, Func<IEnumerable<GameObject>> candidates, Queue<(Component, int)> work)
        {
            foreach (FieldInfo field in SerializedFields.Of(owner.GetType(), false))
            {
                Type type = field.FieldType;
                object value = field.GetValue(owner);
                if (type.IsArray || SerializedFields.IsListType(type))
                {
                    if (value == null && type.IsArray && type.GetArrayRank() == 1)
                    {
                        field.SetValue(owner, Array.CreateInstance(type.GetElementType(), 0));
                    }
                    else if (value == null && type.IsArray == false)
                    {
                        field.SetValue(owner, (IList)Activator.CreateInstance(type));
                    }
                    continue;
                }
                if (!typeof(Object).IsAssignableFrom(type) || !ReferenceEquals(value, null))
                {
                    continue;
                }
                if (field.Name.EndsWith("prefab", StringComparison.OrdinalIgnoreCase))
                {
                    continue;
                }
                Object found = Resolve(owner, field, depth, candidates, work);
                if (found != null)
                {
                    field.SetValue(owner, found);
                }
            }
        }

        private static Object Resolve(Component owner, FieldInfo field, int depth, Func<IEnumerable<GameObject>> candidates, Queue<(Component, int)> work)
        {
            Type type = field.FieldType;
            string name = field.Name;
            Object art = Placeholder(type, name);
            if (art != null)
            {
                return art;
            }
            if (type == typeof(GameObject))
            {
                return NewChild(owner, name, false);
            }
            if (type == typeof(Transform) || type == typeof(RectTransform))
            {
                return NewChild(owner, name, type == typeof(RectTransform)).transform;
            }
            if (!typeof(Component).IsAssignableFrom(type))
            {
                return null;
            }
            for (Transform t = owner.transform; t != null; t = t._parent)
            {
                foreach (Component c in t.gameObject._components)
                {
                    if (type.IsInstanceOfType(c) && !ReferenceEquals(c, owner) && Object.IsAlive(c) && _builderMade.Contains(c))
                    {
                        return c;
                    }
                }
            }
            List<Component> inScene = candidates()
                .SelectMany(go => go._components)
                .Where(c => type.IsInstanceOfType(c) && !ReferenceEquals(c, owner) && Object.IsAlive(c) && _builderMade.Contains(c))
                .Take(2)
                .ToList();
            if (inScene.Count == 1)
            {
                return inScene[0];
            }
            Type concrete = Concrete(type);
            if (concrete == null || depth >= MaxDepth)
            {
                return null;
            }
            GameObject child = NewChild(owner, name, owner.transform is RectTransform || typeof(EventSystems.UIBehaviour).IsAssignableFrom(concrete));
            Component made = child.AddComponent(concrete);
            work.Enqueue((made, depth + 1));
            return made;
        }

        private static GameObject NewChild(Component owner, string name, bool rect)
        {
            GameObject child = new GameObject(name, rect || owner.transform is RectTransform);
            child.transform.SetParent(owner.transform, false);
            return child;
        }

        private static Type Concrete(Type type)
        {
            if (!type.IsAbstract && !type.IsInterface && !type.ContainsGenericParameters)
            {
                return type;
            }
            if (type.IsAssignableFrom(typeof(Image)))
            {
                return typeof(Image);
            }
            if (type.IsAssignableFrom(typeof(BoxCollider2D)))
            {
                return typeof(BoxCollider2D);
            }
            if (type.IsAssignableFrom(typeof(MeshRenderer)))
            {
                return typeof(MeshRenderer);
            }
            return null;
        }

        /// <summary>A blank asset for art and mixer fields; null for other types.</summary>
        internal static Object Placeholder(Type type, string name)
        {
            if (type == typeof(Sprite))
            {
                return Sprite.Blank(name);
            }
            if (type == typeof(Texture) || type == typeof(Texture2D))
            {
                return new Texture2D(64, 64) { name = name };
            }
            if (type == typeof(RenderTexture))
            {
                return new RenderTexture(64, 64, 0) { name = name };
            }
            if (type == typeof(AudioClip))
            {
                return AudioClip.Blank(name);
            }
            if (type == typeof(Material))
            {
                return new Material { name = name };
            }
            if (type == typeof(AudioMixer))
            {
                return new AudioMixer { name = name };
            }
            if (type == typeof(AudioMixerGroup))
            {
                return new AudioMixerGroup { name = name };
            }
            if (type == typeof(AnimationClip))
            {
                return new AnimationClip { name = name };
            }
            return null;
        }
    }
}
