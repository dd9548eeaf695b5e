// Stand-in for BestHTTP's OnWebSocketErrorDelegate: raised on the frame thread when the socket failed or could not connect.
using System;

namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketErrorDelegate(WebSocket webSocket, Exception ex);
}
