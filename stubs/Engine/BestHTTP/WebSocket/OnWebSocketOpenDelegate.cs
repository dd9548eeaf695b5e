// Stand-in for BestHTTP's OnWebSocketOpenDelegate: raised on the frame thread when the socket opened.
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketOpenDelegate(WebSocket webSocket);
}
