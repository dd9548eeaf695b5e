/*
 * Shows an Online or Offline label in debug mode, following the WebSocket connection events.
 */
using UnityEngine;

public class MarkOnline : MonoBehaviour {

    /// <summary>
    /// At most one copy survives Awake. Later copies destroy themselves before subscribing.
    /// </summary>
    public static MarkOnline instance = null;

    private bool _isOnline;

    void Awake()
    {
        // Outside debug mode the object is queued for destruction and neither registers as
        // instance nor subscribes.
        if (!Singleton<Managers>.Instance.Settings.DebugMode) {
            Destroy(this);
            Destroy(gameObject);
            return;
        }
        if (instance != null)
        {
            Destroy(this);
            Destroy(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);

        Singleton<Managers>.Instance.WsWrapper.ConnectionOpened += OnConnectionOpened;
        Singleton<Managers>.Instance.WsWrapper.ConnectionClosed += OnConnectionClosed;
        Singleton<Managers>.Instance.WsWrapper.ConnectionBroken += OnConnectionBroken;
    }

    void OnGUI()
    {
        // The label's x position is Screen.width minus 80, but it is 100 wide. On a 1080 wide
        // screen it starts at 1000, so its last 20 pixels fall past the edge. It reads Offline
        // until the first open event.
        GUI.Label(new Rect((Screen.width - 80), 0, 100, 20), _isOnline?"Online":"Offline");
    }

    void OnConnectionOpened(){
        _isOnline = true;
    }
    void OnConnectionClosed(){
        _isOnline = false;
    }
    void OnConnectionBroken(){
        _isOnline = false;
    }
}
