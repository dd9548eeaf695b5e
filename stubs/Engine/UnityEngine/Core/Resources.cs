// Stand-in for Unity's Resources: ScriptableObjects and text from files under Resources/, prefabs registered by the start, blank art.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine
{
    public static class Resources
    {
        private static readonly Dictionary<string, GameObject> _prefabs = new Dictionary<string, GameObject>();
        private static readonly Dictionary<(string, Type), Object> _loaded = new Dictionary<(string, Type), Object>();

        public static Object Load(string path) => Load(path, typeof(Object));

        public static T Load<T>(string path) where T : Object => Load(path, typeof(T)) as T;

        public static Object Load(string path, Type systemTypeInstance)
        {
            if (string.IsNullOrWhiteSpace(path))
            {
                return null;
            }
            // A short extension such as .png is cut off the key, so a path that names its
            // extension still loads. Unity expects the path without one.
            string key = Normalize(path);
            Type type = systemTypeInstance ?? typeof(Object);
            if (_loaded.TryGetValue((key, type), out Object cached) && Object.IsAlive(cached))
            {
                return cached;
            }
            Object result = FromPrefab(key, type);
            if (result != null)
            {
                return result;
            }
            // When no prefab or file matches, the result comes from ReferenceFiller.Placeholder
            // and, if not null, is cached and returned. Unity returns null for a path with no
            // asset.
            result = FromFile(key, type) ?? Placeholder(key, type);
            if (result != null)
            {
                _loaded[(key, type)] = result;
            }
            return result;
        }

        public static T[] LoadAll<T>(string path) where T : Object
        {
            string key = Normalize(path);
            // Only registered prefabs are searched, and an empty path matches them all. Unity
            // returns the assets found in the Resources folder itself, files included.
            return _prefabs.Where(p => p.Key.StartsWith(key + "/") || key.Length == 0)
                .Select(p => Load(p.Key, typeof(T)) as T)
                .Where(o => o != null)
                .ToArray();
        }

        /// <summary>
        /// Nothing is unloaded and nothing is returned. In Unity this call frees unreferenced
        /// assets and gives back an AsyncOperation.
        /// </summary>
        public static void UnloadUnusedAssets()
        {
        }

        private static string Normalize(string path)
        {
            string p = path.Replace('\\', '/').Trim().Trim('/');
            string ext = Path.GetExtension(p);
            return ext.Length > 0 && ext.Length <= 5 && !ext.Contains(' ') ? p.Substring(0, p.Length - ext.Length) : p;
        }

        private static Object FromPrefab(string key, Type type)
        {
            if (!_prefabs.TryGetValue(key, out GameObject prefab) || !Object.IsAlive(prefab))
            {
                return null;
            }
            if (type.IsInstanceOfType(prefab))
            {
                return prefab;
            }
            return typeof(Component).IsAssignableFrom(type) ? prefab.GetComponent(type) : null;
        }

        private static Object FromFile(string key, Type type)
        {
            string root = Host.ResourcesDirectory;
            string name = key.Split('/').Last();
            if (typeof(ScriptableObject).IsAssignableFrom(type) && !type.IsAbstract)
            {
                string json = Path.Combine(root, key + ".json");
                if (!File.Exists(json))
                {
                    return null;
                }
                ScriptableObject asset = ScriptableObject.CreateInstance(type);
                asset.name = name;
                JsonFiller.Fill(asset, File.ReadAllText(json));
                return asset;
            }
            if (type == typeof(TextAsset) || type == typeof(Object))
            {
                foreach (string ext in new[] { ".json", ".txt", ".bytes", ".xml", ".csv" })
                {
                    string file = Path.Combine(root, key + ext);
                    if (File.Exists(file))
                    {
                        return new TextAsset(File.ReadAllText(file)) { name = name };
                    }
                }
            }
            if (type == typeof(Texture2D) || type == typeof(Texture) || type == typeof(Object) || type == typeof(Sprite))
            {
                foreach (string ext in new[] { ".png", ".jpg", ".jpeg" })
                {
                    string file = Path.Combine(root, key + ext);
                    if (File.Exists(file))
                    {
                        Texture2D texture = new Texture2D(2, 2) { name = name };
                        texture.LoadImage(File.ReadAllBytes(file));
                        return type == typeof(Sprite)
                            ? Sprite.Create(texture, new Rect(0f, 0f, texture.width, texture.height), new Vector2(0.5f, 0.5f))
                            : texture;
                    }
                }
            }
            return null;
        }

        private static Object Placeholder(string key, Type type) => ReferenceFiller.Placeholder(type, key.Split('/').Last());

        /// <summary>Keeps a GameObject as the prefab at a Resources path: an asset outside the scenes, its null references filled within it.</summary>
        internal static void RegisterPrefab(string path, GameObject prefab)
        {
            if (prefab.transform.parent != null)
            {
                prefab.transform.SetParent(null, false);
            }
            prefab._isAsset = true;
            Lifecycle.Refresh(prefab);
            Lifecycle.Suspend();
            try
            {
                ReferenceFiller.Fill(new[] { prefab }, () => prefab.transform.Subtree());
            }
            finally
            {
                Lifecycle.Resume();
            }
            _prefabs[Normalize(path)] = prefab;
        }

        internal static void Clear()
        {
            _prefabs.Clear();
            _loaded.Clear();
        }
    }
}
