// Stand-in for the game's server database: users, rooms, games, products and orders in memory.
using System.Text.Json.Nodes;

namespace StandInServer;

public class Store
{
    private static Store _instance = new Store(new ServerOptions());
    private int _nextId;

    public Store(ServerOptions options)
    {
        Options = options ?? new ServerOptions();
    }

    public static Store Instance
    {
        get { return _instance; }
        set { _instance = value; }
    }

    public object Lock { get; } = new object();
    public ServerOptions Options { get; }
    public List<User> Users { get; } = new List<User>();
    public List<Room> Rooms { get; } = new List<Room>();
    public List<Game> Games { get; } = new List<Game>();
    public List<Product> Products { get; } = new List<Product>();
    public List<Booster> Boosters { get; } = new List<Booster>();
    public List<MedalKind> MedalKinds { get; } = new List<MedalKind>();
    public Dictionary<string, string> Receipts { get; } = new Dictionary<string, string>();

    public string NewId(string prefix)
    {
        return prefix + Interlocked.Increment(ref _nextId);
    }

    public void SkipIds(int count)
    {
        if (_nextId < count)
        {
            _nextId = count;
        }
    }

    public User FindUser(string id)
    {
        lock (Lock)
        {
            return Users.FirstOrDefault(u => u.Id == id);
        }
    }

    public User FindUserByEmail(string email)
    {
        if (string.IsNullOrEmpty(email))
        {
            return null;
        }
        lock (Lock)
        {
            return Users.FirstOrDefault(u => !u.IsBot && string.Equals(u.Email, email.Trim(), StringComparison.OrdinalIgnoreCase));
        }
    }

    public User FindUserByToken(string uid, string client, string accessToken)
    {
        if (string.IsNullOrEmpty(uid) || string.IsNullOrEmpty(client) || string.IsNullOrEmpty(accessToken))
        {
            return null;
        }
        lock (Lock)
        {
            User user = Users.FirstOrDefault(u => !u.IsBot && string.Equals(u.Email, uid, StringComparison.OrdinalIgnoreCase));
            if (user == null)
            {
                return null;
            }
            string token;
            return user.Tokens.TryGetValue(client, out token) && token == accessToken ? user : null;
        }
    }

    public Game FindGame(string id)
    {
        lock (Lock)
        {
            return Games.FirstOrDefault(g => g.Id == id);
        }
    }

    public Room FindRoom(string id)
    {
        lock (Lock)
        {
            return Rooms.FirstOrDefault(r => r.Id == id);
        }
    }

    public Room FindRoomByGame(string gameId)
    {
        lock (Lock)
        {
            return Rooms.FirstOrDefault(r => r.GameId == gameId);
        }
    }

    public Product FindProduct(string codenameOrId)
    {
        lock (Lock)
        {
            return Products.FirstOrDefault(p => p.Codename == codenameOrId) ?? Products.FirstOrDefault(p => p.Id == codenameOrId);
        }
    }

    public List<User> PickBots(int count, IEnumerable<string> excludeIds)
    {
        lock (Lock)
        {
            HashSet<string> exclude = new HashSet<string>(excludeIds ?? Enumerable.Empty<string>());
            List<User> bots = Users.Where(u => u.IsBot && !exclude.Contains(u.Id)).Take(count).ToList();
            while (bots.Count < count)
            {
                User bot = new User();
                bot.Id = NewId("u");
                bot.Email = bot.Id + "@bots.local";
                bot.ScreenName = "Bot " + bot.Id;
                bot.IsBot = true;
                Users.Add(bot);
                bots.Add(bot);
            }
            return bots;
        }
    }
}

public partial class Game
{
    public string Id;
    public int Type = 1;
    public int Rules = 2;
    public bool Short;
    public string[] Seats = new string[5];
    public int State;
    public string RoomId;
    public int Bid;
    public DateTime CreatedAt = DateTime.UtcNow;
    public int Phase = 1;
    public int Leader = 1;
    public List<JsonObject> Table = new List<JsonObject>();
    public int[] Places;
    public bool Settled;
    public List<RatingChange> RatingChanges = new List<RatingChange>();
    public Dictionary<string, List<Medal>> MedalsAfter = new Dictionary<string, List<Medal>>();
    public Dictionary<string, JsonArray> HallBefore = new Dictionary<string, JsonArray>();
    public Dictionary<string, JsonArray> HallAfter = new Dictionary<string, JsonArray>();

    public int SeatOf(string userId)
    {
        for (int seat = 1; seat <= 4; seat++)
        {
            if (Seats[seat] == userId)
            {
                return seat;
            }
        }
        return 0;
    }
}
