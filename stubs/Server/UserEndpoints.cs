// Stand-in for the game server's /api/users paths: lists, profiles, currencies, boosters, orders and settings.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class UserEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/api/users/top", Top);
        app.MapGet("/api/users/rich", Rich);
        app.MapGet("/api/users/hall", Handler.Of(Hall));
        app.MapGet("/api/users/info", Info);
        app.MapGet("/api/users/rating", Handler.Of(Rating));
        app.MapGet("/api/users/preferences", GetPreferences);
        app.MapPost("/api/users/preferences", Handler.Of(SetPreferences));
        app.MapGet("/api/users/current_games", CurrentGames);
        app.MapGet("/api/users/coins", (HttpContext context) => Currency(context, u => Recharge.Coins(u, false)));
        app.MapGet("/api/users/chips", (HttpContext context) => Currency(context, u => Recharge.Chips(u, false)));
        app.MapGet("/api/users/recharge_coins", (HttpContext context) => Currency(context, u => Recharge.Coins(u, true)));
        app.MapGet("/api/users/recharge_chips", (HttpContext context) => Currency(context, u => Recharge.Chips(u, true)));
        app.MapGet("/api/users/boosters", Boosters);
        app.MapPost("/api/users/booster", Handler.Of(ActivateBooster));
        app.MapGet("/api/users/orders", Orders);
        app.MapPost("/api/users/country", Handler.Of(Country));
        app.MapPost("/api/users/avatar", Handler.Of(Avatar));
    }

    private static IResult Top(HttpContext context)
    {
        if (Sessions.Authorize(context) == null)
        {
            return Reply.Unauthorized();
        }
        lock (Store.Instance.Lock)
        {
            IEnumerable<User> users = Store.Instance.Users.OrderByDescending(u => Ladder.Step(u)).ThenByDescending(u => u.Points).ThenBy(u => u.Id).Take(20);
            return Reply.Json(new JsonObject { ["data"] = new JsonArray(users.Select(u => (JsonNode)UserJson.TopRow(u)).ToArray()) });
        }
    }

    private static IResult Rich(HttpContext context)
    {
        if (Sessions.Authorize(context) == null)
        {
            return Reply.Unauthorized();
        }
        lock (Store.Instance.Lock)
        {
            IEnumerable<User> users = Store.Instance.Users.OrderByDescending(u => u.Coins).ThenBy(u => u.Id).Take(20);
            return Reply.Json(new JsonObject { ["data"] = new JsonArray(users.Select(u => (JsonNode)UserJson.TopRow(u)).ToArray()) });
        }
    }

    private static async Task<IResult> Hall(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        Fields fields = await Fields.Read(context);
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

    private static IResult Info(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        lock (Store.Instance.Lock)
        {
            return Reply.Json(UserJson.Info(user));
        }
    }

    private static async Task<IResult> Rating(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        Fields fields = await Fields.Read(context);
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

    private static IResult GetPreferences(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        lock (Store.Instance.Lock)
        {
            return Reply.Json(new JsonObject { ["data"] = user.Preferences });
        }
    }

    private static async Task<IResult> SetPreferences(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        Fields fields = await Fields.Read(context);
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

    private static IResult CurrentGames(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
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

    private static IResult Currency(HttpContext context, Func<User, JsonObject> answer)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        return Reply.Json(answer(user));
    }

    private static IResult Boosters(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        lock (Store.Instance.Lock)
        {
            return Reply.Json(new JsonObject { ["data"] = UserJson.Boosters(user) });
        }
    }

    private static async Task<IResult> ActivateBooster(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        Fields fields = await Fields.Read(context);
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

    private static IResult Orders(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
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

    private static async Task<IResult> Country(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        Fields fields = await Fields.Read(context);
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

    private static async Task<IResult> Avatar(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Unauthorized();
        }
        Fields fields = await Fields.Read(context);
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
