// Stand-in for BestHTTP's OnWebSocketMessageDelegate: raised on the frame thread when a whole text message arrived.
namespace BestHTTP.WebSocket
{
    public delegate void OnWebSocketMessageDelegate(WebSocket webSocket, string message);
}
