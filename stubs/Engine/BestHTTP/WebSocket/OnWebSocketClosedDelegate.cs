// Stand-in for BestHTTP's OnWebSocketClosedDelegate: raised on the frame thread when the server closed the socket cleanly.
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketClosedDelegate(WebSocket webSocket, ushort code, string message);
}
