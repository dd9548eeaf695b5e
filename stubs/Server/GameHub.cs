// Stand-in for the game server's live hub: WebSocket connections and channels, rating matchmaking, room starts and the loop that drives every game.
using System.Globalization;
using System.Text.Json.Nodes;

namespace StandInServer;

public static class GameHub
{
    public const string UserChannel = "UserChannel";
    public const string GameChannel = "GameChannel";

    private static readonly object _sync = new object();
    private static readonly List<CableConnection> _connections = new List<CableConnection>();
    private static Timer _timer;
    private static int _ticking;

    public static void Map(WebApplication app)
    {
        CableEndpoint.Map(app);
        lock (_sync)
        {
            _timer ??= new Timer(_ => Tick(), null, TimeSpan.FromMilliseconds(20), TimeSpan.FromMilliseconds(20));
        }
    }

    public static void Reset()
    {
        List<CableConnection> connections;
        lock (_sync)
        {
            _timer?.Dispose();
            _timer = null;
            connections = _connections.ToList();
            _connections.Clear();
        }
        foreach (CableConnection connection in connections)
        {
            connection.Abort();
        }
    }

    public static Game CreateRatingGame(User user, bool shortGame)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            Game waiting = store.Games.FirstOrDefault(g => g.Type == GameCodes.PrivacyRating && g.State == GameCodes.StateWaiting
                && g.Short == shortGame && g.SeatOf(user.Id) > 0);
            if (waiting != null)
            {
                return waiting;
            }
            Game game = new Game();
            game.Id = store.NewId("g");
            game.Type = GameCodes.PrivacyRating;
            game.Rules = GameCodes.RulesYard;
            game.Short = shortGame;
            game.Phase = GameCodes.Phases(shortGame)[0];
            game.Seats[1] = user.Id;
            store.Games.Add(game);
            return game;
        }
    }

    public static void StartRoomGame(Room room, Game game)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            if (game.State != GameCodes.StateWaiting)
            {
                return;
            }
            SeatBots(game);
            GameFlow.Start(game, DateTime.UtcNow);
            ToGame(game.Id, GameFrames.RoomEvent("room_start", room.MasterId));
            ToGame(game.Id, GameFrames.Event("gamestart"));
        }
    }

    public static int Recover(Game game, User user)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            return GameFlow.Recover(game, game.SeatOf(user.Id));
        }
    }

    public static void RoomEvent(Room room, string type, string playerId)
    {
        if (room.GameId != null)
        {
            ToGame(room.GameId, GameFrames.RoomEvent(type, playerId));
        }
    }

    public static void GameFinished(Game game)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            game.State = GameCodes.StateGameDone;
            ToGame(game.Id, GameFrames.GameDone(game));
        }
    }

    public static void ToGame(string gameId, JsonObject message)
    {
        foreach (CableConnection connection in Connections())
        {
            string identifier = connection.IdentifierFor(GameChannel, gameId);
            if (identifier != null)
            {
                connection.Send(identifier, message);
            }
        }
    }

    internal static void Connected(CableConnection connection)
    {
        lock (_sync)
        {
            _connections.Add(connection);
        }
        Store store = Store.Instance;
        lock (store.Lock)
        {
            connection.User.Online = true;
        }
    }

    internal static void Disconnected(CableConnection connection)
    {
        bool others;
        lock (_sync)
        {
            _connections.Remove(connection);
            others = _connections.Any(c => c.User.Id == connection.User.Id);
        }
        Store store = Store.Instance;
        lock (store.Lock)
        {
            if (!others)
            {
                connection.User.Online = false;
            }
        }
    }

    internal static void Subscribed(CableConnection connection, string channel, string gameId)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            Game game = store.Games.FirstOrDefault(g => g.Id == gameId);
            if (game == null || game.Type != GameCodes.PrivacyRating || game.State != GameCodes.StateWaiting || game.ChannelsUpAt.HasValue)
            {
                return;
            }
            if (ChannelsUp(game))
            {
                game.ChannelsUpAt = DateTime.UtcNow;
            }
        }
    }

    private static bool ChannelsUp(Game game)
    {
        List<CableConnection> connections = Connections();
        for (int seat = 1; seat <= 4; seat++)
        {
            if (game.Seats[seat] == null || game.IsBotSeat(seat))
            {
                continue;
            }
            string userId = game.Seats[seat];
            bool up = connections.Any(c => c.User.Id == userId && c.IdentifierFor(GameChannel, game.Id) != null
                && c.IdentifierFor(UserChannel, game.Id) != null);
            if (!up)
            {
                return false;
            }
        }
        return true;
    }

    internal static void Perform(CableConnection connection, string identifier, string channel, string gameId, JsonObject data)
    {
        string action = CableEndpoint.Text(data["action"]);
        Store store = Store.Instance;
        lock (store.Lock)
        {
            Game game = store.Games.FirstOrDefault(g => g.Id == gameId);
            if (game == null || action == null)
            {
                return;
            }
            int seat = game.SeatOf(connection.User.Id);
            DateTime now = DateTime.UtcNow;
            Action<JsonObject> reply = message => connection.Send(identifier, message);
            switch (action)
            {
                case "update_game":
                case "prepare_game":
                    GameFlow.UpdateGame(game, seat, reply);
                    break;
                case "draw_game":
                    GameFlow.DrawGame(game, seat, reply, now);
                    break;
                case "update_wait_for":
                    GameFlow.UpdateWaitFor(game, seat, reply);
                    break;
                case "draw_done":
                    GameFlow.DrawDone(game, seat, now);
                    break;
                case "set_trump":
                    GameFlow.SetTrump(game, seat, CableEndpoint.Text(data["trump"]), now);
                    break;
                case "set_order":
                    int order;
                    if (TryInt(data["order"], out order))
                    {
                        GameFlow.SetOrder(game, seat, order, now);
                    }
                    break;
                case "set_trick":
                    int option;
                    TryInt(data["option"], out option);
                    GameFlow.SetTrick(game, seat, CableEndpoint.Text(data["trick"]), option, CableEndpoint.Text(data["option_suit"]), now);
                    break;
                case "chat_message":
                    GameChat.Send(game, seat, connection.User, CableEndpoint.Text(data["message"]), CableEndpoint.Text(data["product"]), reply);
                    break;
            }
        }
    }

    private static void Tick()
    {
        if (Interlocked.Exchange(ref _ticking, 1) == 1)
        {
            return;
        }
        try
        {
            Store store = Store.Instance;
            lock (store.Lock)
            {
                DateTime now = DateTime.UtcNow;
                foreach (Game game in store.Games.ToList())
                {
                    if (game.State == GameCodes.StateWaiting)
                    {
                        StartRatingWhenReady(game, store, now);
                    }
                    else
                    {
                        GameFlow.Tick(game, now);
                    }
                }
            }
        }
        catch (Exception exception)
        {
            Console.Error.WriteLine("GameHub tick: " + exception);
        }
        finally
        {
            Interlocked.Exchange(ref _ticking, 0);
        }
    }

    private static void StartRatingWhenReady(Game game, Store store, DateTime now)
    {
        if (game.Type != GameCodes.PrivacyRating || !game.ChannelsUpAt.HasValue || now < game.ChannelsUpAt.Value + store.Options.BotDelay)
        {
            return;
        }
        if (!ChannelsUp(game))
        {
            game.ChannelsUpAt = null;
            return;
        }
        SeatBots(game);
        GameFlow.Start(game, now);
        ToGame(game.Id, GameFrames.Event("gamestart"));
    }

    private static void SeatBots(Game game)
    {
        List<int> free = Enumerable.Range(1, 4).Where(s => game.Seats[s] == null).ToList();
        if (free.Count == 0)
        {
            return;
        }
        List<User> bots = Store.Instance.PickBots(free.Count, game.Seats.Where(id => id != null));
        for (int i = 0; i < free.Count; i++)
        {
            game.Seats[free[i]] = bots[i].Id;
        }
    }

    private static List<CableConnection> Connections()
    {
        lock (_sync)
        {
            return _connections.ToList();
        }
    }

    private static bool TryInt(JsonNode node, out int value)
    {
        value = 0;
        string text = CableEndpoint.Text(node);
        if (text == null)
        {
            return false;
        }
        double number;
        if (!double.TryParse(text.Trim('"'), NumberStyles.Float, CultureInfo.InvariantCulture, out number))
        {
            return false;
        }
        value = (int)number;
        return true;
    }
}
