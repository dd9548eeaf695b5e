// Stand-in for Unity's scene loading: the old scene's objects go, the registered builder runs, references are filled, objects wake.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Build indexes follow registration order, and registering a name again replaces it. A load
    /// destroys the roots not kept by DontDestroyOnLoad, runs the builder with waking suspended,
    /// fills the new roots' references, then wakes them and raises sceneLoaded.
    /// </summary>
    internal static class SceneLoader
    {
        private static readonly List<(string name, Action build)> _scenes = new List<(string, Action)>();
        private static string _pending;

        internal static void Register(string name, Action build)
        {
            _scenes.RemoveAll(s => s.name == name);
            _scenes.Add((name, build));
        }

        internal static string NameAt(int index) => index >= 0 && index < _scenes.Count ? _scenes[index].name : "#" + index;

        internal static void Request(string name) => _pending = name;

        internal static void LoadPending()
        {
            string name = _pending;
            if (name != null)
            {
                _pending = null;
                LoadNow(name);
            }
        }

        internal static void LoadNow(string name)
        {
            int index = _scenes.FindIndex(s => s.name == name);
            if (index < 0)
            {
                Debug.LogError($"Scene '{name}' couldn't be loaded because it has not been added to the build settings or the AssetBundle has not been loaded.");
                return;
            }
            foreach (GameObject root in SceneObjects.Roots())
            {
                if (!root._dontDestroyOnLoad && Object.IsAlive(root))
                {
                    Lifecycle.DestroyNow(root);
                }
            }
            Scene scene = new Scene(name, index);
            SceneManager.SetActive(scene);
            HashSet<GameObject> kept = new HashSet<GameObject>(SceneObjects.Roots(), ReferenceEqualityComparer.Instance);
            List<GameObject> built;
            Lifecycle.Suspend();
            try
            {
                try
                {
                    _scenes[index].build?.Invoke();
                }
                catch (Exception e)
                {
                    Debug.LogException(e);
                }
                built = SceneObjects.Roots().Where(r => !kept.Contains(r)).ToList();
                ReferenceFiller.Fill(built, SceneObjects.LiveGameObjects);
            }
            finally
            {
                Lifecycle.Resume();
            }
            Time.LevelLoadTime = Time.time;
            foreach (GameObject root in built)
            {
                if (Object.IsAlive(root))
                {
                    Lifecycle.Refresh(root);
                }
            }
            SceneManager.RaiseLoaded(scene);
        }

        internal static void Clear()
        {
            _scenes.Clear();
            _pending = null;
        }
    }
}
