/*
 * Keeps one authenticated WebSocket to the game server. Init supplies the host, version and
 * platform. SetSession must be called before Connect, and Connect opens a socket whose URL carries
 * the session. Socket events are passed on to the MessageReceived and Connection events. An error
 * tears the socket down and schedules another Connect one second later, and Disconnect stops those
 * retries by clearing the session flag.
 */
using BestHTTP.WebSocket;
using SimpleJSON;
using System;
using UnityEngine;

/// <summary>
/// Init arguments for WsWrapper, which casts its ManagerArgs to this type.
/// </summary>
public class WsWrapperArgs : ManagerArgs {
    public string Host;
    public int Version;
    public string Platform;
    public WsWrapperArgs(string host, int version, string platform)
    {
        Host = host;
        Version = version;
        Platform = platform;
    }
}

public class WsWrapper : MonoBehaviour, IManager {

    public Action<string> MessageReceived;

    public Action ConnectionOpened;
    public Action ConnectionClosed;
    public Action ConnectionBroken;

    private string _host;
    private JSession _session;
    /// <summary>
    /// Connect does nothing while this is false. SetSession sets it, and Disconnect clears it.
    /// </summary>
    private bool _haveSession;
    private WebSocket _webSocket;
    private int _version;
    private string _platform;



    public bool IsConnectionOpen
    {
        get
        {
            if (_webSocket != null && _webSocket.IsOpen)
            {
                return true;
            }
            else
            {
                return false;
            }
        }
    }

    #region INIT

    /// <summary>
    /// Any other ManagerArgs type makes these casts throw InvalidCastException.
    /// </summary>
    public void Init(ManagerArgs args)
    {
        _host = ((WsWrapperArgs)args).Host;
        _version = ((WsWrapperArgs)args).Version;
        _platform = ((WsWrapperArgs)args).Platform;
    }

    public void SetSession(JSession session)
    {
        _session = session;
        _haveSession = true;
    }

    /// <summary>
    /// Also runs as the delayed retry from OnError. The session check lets a retry after Disconnect
    /// stop here.
    /// </summary>
    public void Connect()
    {
        if (!_haveSession)
        {
            return;
        }
        // Cancels a pending retry, so a manual connect and a scheduled one do not both run.
        CancelInvoke("Connect");
        // The session comes from Preferences, not from the value passed to SetSession.
        _session = Singleton<Managers>.Instance.Preferences.Session;
        // The values are joined without escaping: host H, uid u, client c and token t give
        // H?uid=u&client=c&access-token=t.
        string url = _host + "?uid=" + _session.Uid + "&client=" + _session.Client + "&access-token=" + _session.AccessToken;
        JDebug.Log("Try Connect WS: " + _host);
        // The old socket is closed and its handlers removed first, so its late events cannot reach
        // the new connection.
        DeleteWebSocket();
        _webSocket = new WebSocket(new Uri(url));
        // The user agent is a fixed name followed by the platform and version, such as the name,
        // then android, then 12.
        string userAgent = "Joker" + " " + _platform + " " + _version;
        _webSocket.InternalRequest.SetHeader("User-Agent", userAgent);
        _webSocket.OnOpen += OnOpen;
        _webSocket.OnMessage += OnMessageReceived; ;
        _webSocket.OnClosed += OnClosed;
        _webSocket.OnError += OnError; ;

        _webSocket.Open();
        
    }

    /// <summary>
    /// The socket is deleted before the session is cleared. Any retry still scheduled will then
    /// find no session and return.
    /// </summary>
    public void Disconnect()
    {
        DeleteWebSocket();
        _session = new JSession();
        _haveSession = false;
    }

    #endregion

    #region Helpers
   
    private void DeleteWebSocket()
    {
        if (_webSocket == null)
        {
            return;
        }

        // Handlers are removed after Close, so whatever Close raises may still reach the
        // Connection events.
        _webSocket.Close();
        _webSocket.OnOpen -= OnOpen;
        _webSocket.OnMessage -= OnMessageReceived; ;
        _webSocket.OnClosed -= OnClosed;
        _webSocket.OnError -= OnError; ;
        _webSocket = null;
    }

    #endregion

    #region Callbacks

    /// <summary>
    /// Messages are dropped without notice while the socket is not open.
    /// </summary>
    public void Send(string msg)
    {
        if (IsConnectionOpen)
        {
            print("WS Send message, time: " + Time.realtimeSinceStartup + " msg: \n" + msg);
            _webSocket.Send(msg);
        }
    }

    void OnMessageReceived(WebSocket ws, string msg)
    {
        if (MessageReceived != null)
        {
            MessageReceived(msg);
        }
    }

    void OnOpen(WebSocket ws)
    {
        JDebug.LogError("OnOpenWS");
        if (ConnectionOpened != null)
        {
            ConnectionOpened();
        }
    }

    void OnClosed(WebSocket ws, UInt16 code, string msg)
    {
        // A normal close only reports the close and does not schedule a reconnect.
        JDebug.LogError("OnClosedWS code " + code);
        if (ConnectionClosed != null)
        {
            ConnectionClosed();
        }
    }

    /// <summary>
    /// The status and message are read only when the server answered the request.
    /// </summary>
    void OnError(WebSocket ws, Exception ex)
    {
        string errorMsg = string.Empty;
        if (ws.InternalRequest.Response != null)
        {
            errorMsg = string.Format("Status Code from Server: {0} and Message: {1}", ws.InternalRequest.Response.StatusCode, ws.InternalRequest.Response.Message);
        }
        JDebug.LogError("OnErrorWS errorMsg " + errorMsg);
        DeleteWebSocket();
        
        if (ConnectionBroken != null)
        {
            ConnectionBroken();
        }
        // Every error schedules one retry after 1.0 second, so a server that stays down is retried
        // once per second.
        Invoke("Connect", 1.0f);
    }

    #endregion
}
