// Stand-in for the game server's /api/users paths: lists, profiles, currencies, boosters, orders and settings.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class UserEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/api/users/top", Handler.Signed(Top));
        app.MapGet("/api/users/rich", Handler.Signed(Rich));
        app.MapGet("/api/users/hall", Handler.Signed(Hall));
        app.MapGet("/api/users/info", Handler.Signed(Info));
        app.MapGet("/api/users/rating", Handler.Signed(Rating));
        app.MapGet("/api/users/preferences", Handler.Signed(GetPreferences));
        app.MapPost("/api/users/preferences", Handler.Signed(SetPreferences));
        app.MapGet("/api/users/current_games", Handler.Signed(CurrentGames));
        app.MapGet("/api/users/coins", Handler.Signed(user => Reply.Json(Recharge.Coins(user, false))));
        app.MapGet("/api/users/chips", Handler.Signed(user => Reply.Json(Recharge.Chips(user, false))));
        app.MapGet("/api/users/recharge_coins", Handler.Signed(user => Reply.Json(Recharge.Coins(user, true))));
        app.MapGet("/api/users/recharge_chips", Handler.Signed(user => Reply.Json(Recharge.Chips(user, true))));
        app.MapGet("/api/users/boosters", Handler.Signed(Boosters));
        app.MapPost("/api/users/booster", Handler.Signed(ActivateBooster));
        app.MapGet("/api/users/orders", Handler.Signed(Orders));
        app.MapPost("/api/users/country", Handler.Signed(Country));
        app.MapPost("/api/users/avatar", Handler.SignedAsync(Avatar));
    }

    private static IResult Top(User user)
    {
        lock (Store.Instance.Lock)
        {
            IEnumerable<User> users = Store.Instance.Users.OrderByDescending(u => Ladder.Step(u)).ThenByDescending(u => u.Points).ThenBy(u => u.Id).Take(20);
            return Reply.Json(new JsonObject { ["data"] = new JsonArray(users.Select(u => (JsonNode)UserJson.TopRow(u)).ToArray()) });
        }
    }

    private static IResult Rich(User user)
    {
        lock (Store.Instance.Lock)
        {
            IEnumerable<User> users = Store.Instance.Users.OrderByDescending(u => u.Coins).ThenBy(u => u.Id).Take(20);
            return Reply.Json(new JsonObject { ["data"] = new JsonArray(users.Select(u => (JsonNode)UserJson.TopRow(u)).ToArray()) });
        }
    }

    private static IResult Hall(User user, Fields fields)
    {
        lock (Store.Instance.Lock)
        {
            string league = fields.Has("league") ? fields["league"] : user.League;
            int division = fields.Int("division", user.Division);
            if (Array.IndexOf(Ladder.Leagues, league) < 0 || division < 1 || division > 5)
            {
                return Reply.Error("unknown division", 404);
            }
            return Reply.Json(new JsonObject { ["league"] = league, ["division"] = division, ["hall"] = UserJson.Hall(league, division) });
        }
    }

    private static IResult Info(User user)
    {
        lock (Store.Instance.Lock)
        {
            return Reply.Json(UserJson.Info(user));
        }
    }

    private static IResult Rating(User user, Fields fields)
    {
        User target = fields.Has("user_id") ? Store.Instance.FindUser(fields["user_id"]) : user;
        if (target == null)
        {
            return Reply.Error("user not found", 404);
        }
        lock (Store.Instance.Lock)
        {
            return Reply.Json(UserJson.Rating(target));
        }
    }

    private static IResult GetPreferences(User user)
    {
        lock (Store.Instance.Lock)
        {
            return Reply.Json(new JsonObject { ["data"] = user.Preferences });
        }
    }

    private static IResult SetPreferences(User user, Fields fields)
    {
        if (fields["data"] == null)
        {
            return Reply.Error("data is required");
        }
        lock (Store.Instance.Lock)
        {
            user.Preferences = fields["data"];
            return Reply.Json(new JsonObject { ["data"] = user.Preferences });
        }
    }

    private static IResult CurrentGames(User user)
    {
        lock (Store.Instance.Lock)
        {
            JsonArray games = new JsonArray();
            foreach (Game game in Store.Instance.Games.Where(g => g.State > 0 && g.State < 6 && g.SeatOf(user.Id) > 0).OrderBy(g => g.CreatedAt))
            {
                games.Add(new JsonObject
                {
                    ["id"] = game.Id,
                    ["type"] = game.Rules,
                    ["phase"] = game.Phase,
                    ["short"] = game.Short,
                    ["privacy"] = game.Type
                });
            }
            return Reply.Json(games);
        }
    }

    private static IResult Boosters(User user)
    {
        lock (Store.Instance.Lock)
        {
            return Reply.Json(new JsonObject { ["data"] = UserJson.Boosters(user) });
        }
    }

    private static IResult ActivateBooster(User user, Fields fields)
    {
        lock (Store.Instance.Lock)
        {
            UserBooster booster = user.Boosters.FirstOrDefault(b => b.Id == fields["booster"]);
            if (booster == null)
            {
                return Reply.Error("booster not found", 404);
            }
            int slot = fields.Int("slot");
            int slots = Array.IndexOf(new[] { "normal", "premium", "vip" }, user.Group) + 1;
            if (slot < 1 || slot > 3)
            {
                return Reply.Error("wrong slot");
            }
            if (booster.Active == slot)
            {
                booster.Active = 0;
            }
            else
            {
                if (slot > Math.Max(1, slots))
                {
                    return Reply.Error("slot is locked");
                }
                if (booster.EndDate.HasValue && booster.EndDate.Value < DateTime.UtcNow)
                {
                    return Reply.Error("booster expired");
                }
                foreach (UserBooster other in user.Boosters.Where(b => b.Active == slot))
                {
                    other.Active = 0;
                }
                booster.Active = slot;
                Booster kind = Store.Instance.Boosters.FirstOrDefault(b => b.Id == booster.BoosterId);
                if (kind != null && kind.Time > 0 && !booster.EndDate.HasValue)
                {
                    booster.EndDate = DateTime.UtcNow.AddSeconds(kind.Time);
                }
            }
            return Reply.Json(new JsonObject { ["data"] = UserJson.Boosters(user) });
        }
    }

    private static IResult Orders(User user)
    {
        lock (Store.Instance.Lock)
        {
            JsonArray orders = new JsonArray();
            foreach (string productId in user.Orders)
            {
                orders.Add(new JsonObject { ["user_id"] = user.Id, ["product_id"] = productId });
            }
            return Reply.Json(new JsonObject { ["data"] = orders });
        }
    }

    private static IResult Country(User user, Fields fields)
    {
        string name = (fields["name"] ?? "").Trim().ToUpperInvariant();
        if (name.Length != 3 || !name.All(char.IsLetter))
        {
            return Reply.Error("country must be a 3-letter code");
        }
        lock (Store.Instance.Lock)
        {
            user.Country = name;
            return Reply.Json(new JsonObject { ["country"] = user.Country });
        }
    }

    private static async Task<IResult> Avatar(User user, Fields fields)
    {
        IFormFile image = fields.File("image");
        if (image == null || image.Length == 0)
        {
            return Reply.Error("image is required");
        }
        string path = await Uploads.Save(image, user.Id);
        lock (Store.Instance.Lock)
        {
            user.Photo = path;
            return Reply.Json(new JsonObject { ["photo"] = path });
        }
    }
}
