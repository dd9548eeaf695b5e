// Stand-in for one ActionCable connection of the game server: the signed-in user, its channel subscriptions and an ordered outbox.
using System.Net.WebSockets;
using System.Text;
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;
using System.Threading.Channels;

namespace StandInServer;

public class CableConnection
{
    private static readonly JsonSerializerOptions _json = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    private readonly WebSocket _socket;
    private readonly Channel<string> _outbox = Channel.CreateUnbounded<string>(new UnboundedChannelOptions { SingleReader = true });
    private readonly Dictionary<string, string> _subscriptions = new Dictionary<string, string>();

    public CableConnection(WebSocket socket, User user)
    {
        _socket = socket;
        User = user;
    }

    public User User { get; }

    public void Subscribe(string channel, string gameId, string identifier)
    {
        lock (_subscriptions)
        {
            _subscriptions[Key(channel, gameId)] = identifier;
        }
    }

    public void Unsubscribe(string channel, string gameId)
    {
        lock (_subscriptions)
        {
            _subscriptions.Remove(Key(channel, gameId));
        }
    }

    public string IdentifierFor(string channel, string gameId)
    {
        lock (_subscriptions)
        {
            string identifier;
            return _subscriptions.TryGetValue(Key(channel, gameId), out identifier) ? identifier : null;
        }
    }

    public void Send(JsonObject frame)
    {
        _outbox.Writer.TryWrite(frame.ToJsonString(_json));
    }

    public void Send(string identifier, JsonObject message)
    {
        JsonObject frame = new JsonObject { ["identifier"] = identifier, ["message"] = message.DeepClone() };
        Send(frame);
    }

    public void Complete()
    {
        _outbox.Writer.TryComplete();
    }

    public async Task WriteLoop(CancellationToken cancel)
    {
        await foreach (string text in _outbox.Reader.ReadAllAsync(cancel))
        {
            if (_socket.State != WebSocketState.Open)
            {
                break;
            }
            byte[] bytes = Encoding.UTF8.GetBytes(text);
            await _socket.SendAsync(bytes, WebSocketMessageType.Text, true, cancel);
        }
    }

    public async Task<string> Receive(CancellationToken cancel)
    {
        byte[] buffer = new byte[8192];
        using MemoryStream message = new MemoryStream();
        while (true)
        {
            WebSocketReceiveResult result = await _socket.ReceiveAsync(buffer, cancel);
            if (result.MessageType == WebSocketMessageType.Close)
            {
                return null;
            }
            message.Write(buffer, 0, result.Count);
            if (result.EndOfMessage)
            {
                return Encoding.UTF8.GetString(message.ToArray());
            }
        }
    }

    public async Task Close()
    {
        Complete();
        try
        {
            if (_socket.State == WebSocketState.Open || _socket.State == WebSocketState.CloseReceived)
            {
                using CancellationTokenSource timeout = new CancellationTokenSource(TimeSpan.FromSeconds(1));
                await _socket.CloseOutputAsync(WebSocketCloseStatus.NormalClosure, "", timeout.Token);
            }
        }
        catch (Exception)
        {
            _socket.Abort();
        }
    }

    public void Abort()
    {
        Complete();
        _socket.Abort();
    }

    private static string Key(string channel, string gameId)
    {
        return channel + "|" + gameId;
    }
}
