// Stand-in for the game server's /api/admin paths: test switches for groups, currencies, medals, bots, and finishing or erasing games.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class AdminEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/api/admin/paid", Handler.Signed(Paid));
        app.MapPost("/api/admin/vip", Handler.Signed(Vip));
        app.MapPost("/api/admin/coins", Handler.Signed((user, fields) => Amount(user, fields, (u, amount) => u.Coins = amount)));
        app.MapPost("/api/admin/chips", Handler.Signed((user, fields) => Amount(user, fields, (u, amount) => u.Chips = amount)));
        app.MapPost("/api/admin/medal", Handler.Signed(Medal));
        app.MapPost("/api/admin/bot", Handler.Signed(Bot));
        app.MapGet("/api/admin/recalculate_podium", Handler.Signed(MatchEndpoints.GetPodium));
        app.MapPost("/api/admin/finish_game", Handler.Signed(FinishGame));
        app.MapPost("/api/admin/eat_game", Handler.Signed(EatGame));
    }

    private static IResult Paid(User user)
    {
        lock (Store.Instance.Lock)
        {
            Grants.SetGroup(user, "premium", 0);
            return Reply.Json(new JsonObject { ["group"] = user.Group });
        }
    }

    private static IResult Vip(User user)
    {
        lock (Store.Instance.Lock)
        {
            Grants.SetGroup(user, "vip", 30);
            return Reply.Json(new JsonObject { ["group"] = user.Group, ["group_until"] = UserJson.Date(user.GroupUntil) });
        }
    }

    private static IResult Amount(User user, Fields fields, Action<User, int> set)
    {
        int amount;
        if (!int.TryParse(fields["amount"], out amount) || amount < 0)
        {
            return Reply.Error("amount must be a whole number");
        }
        lock (Store.Instance.Lock)
        {
            set(user, amount);
            return Reply.Json(new JsonObject { ["coins"] = user.Coins, ["chips"] = user.Chips });
        }
    }

    private static IResult Medal(User user, Fields fields)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            string codename = fields["codename"];
            if (!store.MedalKinds.Any(k => k.Codename == codename))
            {
                return Reply.Error("medal not found", 404);
            }
            Settlement.Award(user, codename);
            return Reply.Json(new JsonObject { ["medals"] = UserJson.Medals(user.Medals) });
        }
    }

    private static IResult Bot(User user, Fields fields)
    {
        if (!fields.Has("type"))
        {
            return Reply.Error("type is required");
        }
        lock (Store.Instance.Lock)
        {
            user.AutoPlay = fields.Int("type");
            return Reply.Json(new JsonObject { ["bot"] = user.AutoPlay });
        }
    }

    private static IResult FinishGame(User user, Fields fields)
    {
        Store store = Store.Instance;
        Game game = store.FindGame(fields["game_id"]);
        if (game == null)
        {
            return Reply.Error("game not found", 404);
        }
        List<JsonObject> rows;
        try
        {
            rows = ParseTable(fields["table"]);
        }
        catch (Exception exception) when (exception is System.Text.Json.JsonException || exception is FormatException || exception is InvalidOperationException || exception is ArgumentException)
        {
            return Reply.Error("table is not a score table: " + exception.Message);
        }
        int expected = game.Short ? 8 : 24;
        if (rows.Count != expected)
        {
            return Reply.Error("table needs " + expected + " rounds, got " + rows.Count);
        }
        lock (store.Lock)
        {
            if (game.Settled)
            {
                return Reply.Error("game is already finished");
            }
            if (game.SeatOf(user.Id) == 0 || game.Seats.Skip(1).Any(s => s == null))
            {
                return Reply.Error("game is not seated", 403);
            }
            game.Table = rows;
            game.Phase = 24;
            Settlement.Finish(game);
        }
        GameHub.GameFinished(game);
        return Reply.Json(new JsonObject { ["success"] = true, ["result"] = Places(game) });
    }

    private static IResult EatGame(User user, Fields fields)
    {
        Store store = Store.Instance;
        Game game = store.FindGame(fields["game_id"]);
        if (game == null)
        {
            return Reply.Error("game not found", 404);
        }
        lock (store.Lock)
        {
            if (!game.Settled)
            {
                return Reply.Error("game is not finished");
            }
            if (!Grants.EatGame(game, user))
            {
                return Reply.Error("not a player of this game", 403);
            }
            return Reply.Json(new JsonObject { ["success"] = true, ["points"] = user.Points });
        }
    }

    private static List<JsonObject> ParseTable(string text)
    {
        List<JsonObject> rows = new List<JsonObject>();
        foreach (JsonNode round in JsonNode.Parse(text ?? "").AsArray())
        {
            JsonArray order = round["order"].AsArray();
            JsonArray won = round["won"].AsArray();
            if (order.Count != 4 || won.Count != 4)
            {
                throw new FormatException("each round needs 4 orders and 4 taken counts");
            }
            int[] orders = order.Select(Number).ToArray();
            int[] taken = won.Select(Number).ToArray();
            rows.Add(Settlement.ScoreRow(orders, taken));
        }
        return rows;
    }

    private static int Number(JsonNode node)
    {
        return int.Parse(node.ToString(), System.Globalization.CultureInfo.InvariantCulture);
    }

    private static JsonObject Places(Game game)
    {
        JsonObject places = new JsonObject();
        for (int seat = 1; seat <= 4; seat++)
        {
            places[seat.ToString()] = game.Places[seat];
        }
        return places;
    }
}
