using UnityEngine;

/// <summary>
/// A MonoBehaviour of which one instance lives for the whole run: Instance finds it, or makes its
/// object on first use and keeps it across scenes. It is destroyed only when the application quits;
/// from then on it answers null, so OnDestroy handlers that run later do not bring it back.
/// </summary>
public class Singleton<T> : MonoBehaviour where T : MonoBehaviour
{
    private static T _instance;
    private static bool _applicationIsQuitting;

    public static T Instance
    {
        get
        {
            if (_applicationIsQuitting)
                return null;

            if (_instance == null)
            {
                _instance = (T)FindObjectOfType(typeof(T));
                if (_instance == null)
                {
                    var singleton = new GameObject("(singleton) " + typeof(T).Name);
                    _instance = singleton.AddComponent<T>();
                    DontDestroyOnLoad(singleton);
                }
            }

            return _instance;
        }
    }

    private void OnDestroy()
    {
        _applicationIsQuitting = true;
    }
}
