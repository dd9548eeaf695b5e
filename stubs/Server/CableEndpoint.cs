// Stand-in for the game server's ActionCable endpoint: token check, welcome and ping, subscribe/unsubscribe and channel messages.
using System.Net.WebSockets;
using System.Text.Json.Nodes;

namespace StandInServer;

public static class CableEndpoint
{
    public const string Path = "/game";

    public static void Map(WebApplication app)
    {
        app.Map(Path, Accept);
    }

    private static async Task Accept(HttpContext context)
    {
        if (!context.WebSockets.IsWebSocketRequest)
        {
            context.Response.StatusCode = StatusCodes.Status400BadRequest;
            return;
        }
        Dictionary<string, string> query = RawQuery(context.Request.QueryString.Value);
        User user = Store.Instance.FindUserByToken(Get(query, "uid"), Get(query, "client"), Get(query, "access-token"));
        if (user == null)
        {
            // Here an unknown token gets HTTP 401 before the upgrade; Rails ActionCable first
            // accepts the socket, then sends a disconnect message with reason unauthorized and
            // closes it.
            context.Response.StatusCode = StatusCodes.Status401Unauthorized;
            return;
        }
        WebSocket socket = await context.WebSockets.AcceptWebSocketAsync();
        CableConnection connection = new CableConnection(socket, user);
        using CancellationTokenSource stop = CancellationTokenSource.CreateLinkedTokenSource(context.RequestAborted);
        GameHub.Connected(connection);
        connection.Send(new JsonObject { ["type"] = "welcome" });
        Task writer = connection.WriteLoop(stop.Token);
        Task pinger = Ping(connection, stop.Token);
        try
        {
            while (true)
            {
                string text = await connection.Receive(stop.Token);
                if (text == null)
                {
                    break;
                }
                try
                {
                    Handle(connection, text);
                }
                catch (Exception exception)
                {
                    Console.Error.WriteLine("Cable frame failed: " + text + "\n" + exception);
                }
            }
        }
        catch (Exception exception) when (exception is WebSocketException || exception is OperationCanceledException)
        {
        }
        finally
        {
            GameHub.Disconnected(connection);
            await connection.Close();
            stop.Cancel();
            await Task.WhenAll(Quietly(writer), Quietly(pinger));
        }
    }

    private static void Handle(CableConnection connection, string text)
    {
        JsonObject frame = Parse(text);
        if (frame == null)
        {
            return;
        }
        string command = Text(frame["command"]);
        string identifier = Text(frame["identifier"]);
        JsonObject channelId = Parse(identifier);
        if (command == null || channelId == null)
        {
            return;
        }
        string channel = Text(channelId["channel"]);
        string gameId = Text(channelId["game"]);
        switch (command)
        {
            case "subscribe":
                connection.Subscribe(channel, gameId, identifier);
                // Any channel name is confirmed here; Rails ActionCable sends no confirmation when
                // no channel class matches the name.
                connection.Send(new JsonObject { ["identifier"] = identifier, ["type"] = "confirm_subscription" });
                GameHub.Subscribed(connection, channel, gameId);
                break;
            case "unsubscribe":
                connection.Unsubscribe(channel, gameId);
                break;
            case "message":
                JsonObject data = Parse(Text(frame["data"]));
                if (data != null)
                {
                    GameHub.Perform(connection, identifier, channel, gameId, data);
                }
                break;
        }
    }

    private static async Task Ping(CableConnection connection, CancellationToken cancel)
    {
        while (!cancel.IsCancellationRequested)
        {
            await Task.Delay(Store.Instance.Options.PingInterval, cancel);
            connection.Send(new JsonObject { ["type"] = "ping", ["message"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() });
        }
    }

    private static async Task Quietly(Task task)
    {
        try
        {
            await task;
        }
        catch (Exception)
        {
        }
    }

    public static JsonObject Parse(string text)
    {
        if (string.IsNullOrEmpty(text))
        {
            return null;
        }
        try
        {
            return JsonNode.Parse(text) as JsonObject;
        }
        catch (Exception)
        {
            return null;
        }
    }

    public static string Text(JsonNode node)
    {
        if (node is JsonValue value)
        {
            string text;
            if (value.TryGetValue(out text))
            {
                return text;
            }
            return value.ToJsonString();
        }
        return node == null ? null : node.ToJsonString();
    }

    private static Dictionary<string, string> RawQuery(string query)
    {
        Dictionary<string, string> values = new Dictionary<string, string>();
        if (string.IsNullOrEmpty(query))
        {
            return values;
        }
        foreach (string pair in query.TrimStart('?').Split('&'))
        {
            int equals = pair.IndexOf('=');
            string key = equals < 0 ? pair : pair.Substring(0, equals);
            string value = equals < 0 ? "" : pair.Substring(equals + 1);
            values[Uri.UnescapeDataString(key)] = Uri.UnescapeDataString(value);
        }
        return values;
    }

    private static string Get(Dictionary<string, string> values, string key)
    {
        string value;
        return values.TryGetValue(key, out value) ? value : null;
    }
}
