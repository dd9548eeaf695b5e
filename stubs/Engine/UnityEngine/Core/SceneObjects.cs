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

        /// <summary>The object at a path of names from a root joined by '/', active ones first.</summary>
        internal static GameObject FindByPath(string path, bool includeInactive)
        {
            string[] parts = path.Split('/', 2);
            foreach (GameObject root in Roots().OrderBy(r => r.activeSelf ? 0 : 1))
            {
                if (root.name != parts[0])
                {
                    continue;
                }
                Transform found = parts.Length == 1 ? root.transform : root.transform.Find(parts[1]);
                if (found != null && (includeInactive || found.gameObject.activeInHierarchy))
                {
                    return found.gameObject;
                }
            }
            return null;
        }

        internal static void Clear()
        {
            _all.Clear();
            _roots.Clear();
        }

        internal static List<GameObject> AllIncludingAssets() => _all.ToList();
    }
}
