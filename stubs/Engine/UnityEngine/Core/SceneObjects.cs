// Stand-in for Unity's scene object registry: every live GameObject, the root order, and lookups by type and path.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    internal static class SceneObjects
    {
        private static readonly List<GameObject> _all = new List<GameObject>();
        private static readonly List<GameObject> _roots = new List<GameObject>();

        internal static void Register(GameObject go)
        {
            _all.Add(go);
            _roots.Add(go);
        }

        internal static void Unregister(GameObject go)
        {
            _all.RemoveAll(g => ReferenceEquals(g, go));
            _roots.RemoveAll(g => ReferenceEquals(g, go));
        }

        internal static void AddRoot(GameObject go)
        {
            if (!go._destroyed && !_roots.Any(g => ReferenceEquals(g, go)))
            {
                _roots.Add(go);
            }
        }

        internal static void RemoveRoot(GameObject go) => _roots.RemoveAll(g => ReferenceEquals(g, go));

        internal static int RootIndex(GameObject go) => _roots.FindIndex(g => ReferenceEquals(g, go));

        internal static void MoveRoot(GameObject go, int index)
        {
            RemoveRoot(go);
            _roots.Insert(Mathf.Clamp(index, 0, _roots.Count), go);
        }

        /// <summary>Root objects of the scene (and those kept by DontDestroyOnLoad), prefabs excluded.</summary>
        internal static List<GameObject> Roots() => _roots.Where(g => !g._destroyed && !g._isAsset).ToList();

        /// <summary>Every live GameObject outside the prefabs, parents before children.</summary>
        internal static List<GameObject> LiveGameObjects() => Roots().SelectMany(r => r.transform.Subtree()).ToList();

        internal static IEnumerable<Object> FindAll(Type type)
        {
            foreach (GameObject go in LiveGameObjects())
            {
                if (!go.activeInHierarchy)
                {
                    continue;
                }
                if (type.IsInstanceOfType(go))
                {
                    yield return go;
                }
                foreach (Component c in go._components.ToArray())
                {
                    if (type.IsInstanceOfType(c) && !c._destroyed)
                    {
                        yield return c;
                    }
                }
            }
        }

        /// <summary>The object at a path of names from a root joined by '/', active ones first; a step "name[n]" is the n-th active sibling of that name, counted from 1.</summary>
        internal static GameObject FindByPath(string path, bool includeInactive)
        {
            Transform found = Walk(Roots().Select(r => r.transform), path.Split('/'), 0, includeInactive);
            return found != null ? found.gameObject : null;
        }

        private static Transform Walk(IEnumerable<Transform> level, string[] parts, int index, bool includeInactive)
        {
            string part = parts[index];
            IEnumerable<Transform> candidates;
            int open = part.LastIndexOf('[');
            if (open > 0 && part.EndsWith("]") && int.TryParse(part.Substring(open + 1, part.Length - open - 2), out int number))
            {
                string name = part.Substring(0, open);
                candidates = level.Where(t => t.name == name && t.gameObject.activeSelf).Skip(number - 1).Take(1);
            }
            else
            {
                candidates = level.Where(t => t.name == part).OrderBy(t => t.gameObject.activeSelf ? 0 : 1);
            }
            foreach (Transform candidate in candidates.ToList())
            {
                Transform found = index == parts.Length - 1
                    ? (includeInactive || candidate.gameObject.activeInHierarchy ? candidate : null)
                    : Walk(candidate._children, parts, index + 1, includeInactive);
                if (found != null)
                {
                    return found;
                }
            }
            return null;
        }

        /// <summary>The number (from 1) of an active object among its active siblings of the same name, or 0 when its name is its own.</summary>
        internal static int SiblingNumber(GameObject go)
        {
            if (go.transform._parent == null)
            {
                return 0;
            }
            List<Transform> same = go.transform._parent._children.Where(t => t.name == go.name && t.gameObject.activeSelf).ToList();
            return same.Count > 1 ? same.IndexOf(go.transform) + 1 : 0;
        }

        internal static void Clear()
        {
            _all.Clear();
            _roots.Clear();
        }

        internal static List<GameObject> AllIncludingAssets() => _all.ToList();
    }
}
