// Stand-in for the game server's /api/game paths: rating matchmaking, recovery, podium and the games count.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class MatchEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/api/game/prepare_game", Handler.Signed(Prepare));
        app.MapGet("/api/game/recover", Handler.Signed(Recover));
        app.MapGet("/api/game/podium", Handler.Signed(GetPodium));
        app.MapGet("/api/game/list", Handler.Signed(List));
    }

    private static IResult Prepare(User user, Fields fields)
    {
        Store store = Store.Instance;
        int rules = fields.Int("type", 2);
        if (rules < 1 || rules > 3)
        {
            return Reply.Error("wrong type");
        }
        int bid = store.Options.RatingBid;
        lock (store.Lock)
        {
            if (user.Coins < bid / 4)
            {
                return Reply.Error("no coins", 402);
            }
        }
        Game game = GameHub.CreateRatingGame(user, fields.Bool("short"));
        lock (store.Lock)
        {
            if (game.State == 0)
            {
                game.Rules = rules;
                game.Bid = bid;
            }
            JsonArray userlist = new JsonArray();
            for (int seat = 1; seat <= 4; seat++)
            {
                User player = store.FindUser(game.Seats[seat]);
                if (player != null)
                {
                    userlist.Add(UserJson.Item(player, seat));
                }
            }
            return Reply.Json(new JsonObject
            {
                ["gameid"] = game.Id,
                ["gamestate"] = game.State,
                ["username"] = user.ScreenName,
                ["position"] = game.SeatOf(user.Id),
                ["userlist"] = userlist
            });
        }
    }

    private static IResult Recover(User user, Fields fields)
    {
        Game game = Store.Instance.FindGame(fields["game_id"]);
        if (game == null)
        {
            return Reply.Text("0", 404);
        }
        if (game.SeatOf(user.Id) == 0)
        {
            return Reply.Text("0", 403);
        }
        return Reply.Text(GameHub.Recover(game, user).ToString());
    }

    public static IResult GetPodium(User user, Fields fields)
    {
        Game game = Store.Instance.FindGame(fields["game_id"]);
        if (game == null)
        {
            return Reply.Error("game not found", 404);
        }
        if (!game.Settled)
        {
            return Reply.Error("game is not finished");
        }
        User viewer = fields.Has("user_id") ? Store.Instance.FindUser(fields["user_id"]) ?? user : user;
        return Reply.Json(Podium.Build(game, viewer));
    }

    private static IResult List(User user)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            List<Game> running = store.Games.Where(g => g.State > 0 && g.State < 6).ToList();
            List<Room> waiting = store.Rooms.Where(r => !r.Started).ToList();
            return Reply.Json(new JsonObject
            {
                ["private_games"] = running.Count(g => g.Type == 2),
                ["private_room"] = waiting.Count(r => !string.IsNullOrEmpty(r.Password)),
                ["public_games"] = running.Count(g => g.Type == 1),
                ["public_rooms"] = waiting.Count(r => string.IsNullOrEmpty(r.Password))
            });
        }
    }
}
