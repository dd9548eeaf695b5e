// Stand-in for Unity's SceneManager: loads a scene that the start registered, at the end of the frame, and raises sceneLoaded.
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
    /// <summary>
    /// Requested loads run at the next frame boundary, sceneLoaded always passes
    /// LoadSceneMode.Single, and Reset clears its subscribers.
    /// </summary>
    public static class SceneManager
    {
        private static Scene _active;

        public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

        public static Scene GetActiveScene() => _active;

        public static void LoadScene(string sceneName) => SceneLoader.Request(sceneName);

        public static void LoadScene(int sceneBuildIndex) => SceneLoader.Request(SceneLoader.NameAt(sceneBuildIndex));

        internal static void SetActive(Scene scene) => _active = scene;

        internal static void RaiseLoaded(Scene scene)
        {
            UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
            if (handlers == null)
            {
                return;
            }
            foreach (UnityAction<Scene, LoadSceneMode> handler in handlers.GetInvocationList())
            {
                try
                {
                    handler(scene, LoadSceneMode.Single);
                }
                catch (System.Exception e)
                {
                    Debug.LogException(e);
                }
            }
        }

        internal static void Reset()
        {
            _active = default;
            sceneLoaded = null;
        }
    }
}
