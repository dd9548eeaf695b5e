// Stand-in for Unity's LoadSceneMode: single or additive loading (only single is done).
namespace UnityEngine.SceneManagement
{
    public enum LoadSceneMode
    {
        Single = 0,
        Additive = 1,
    }
}
