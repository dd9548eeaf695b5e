// Stand-in for the game's server user record: profile, currencies, rating, ladder place and sessions.
namespace StandInServer;

public class User
{
    public string Id;
    public string Email;
    public string Password;
    public string ScreenName;
    public string Country = "RUS";
    public string Photo = "0";
    public string Preferences = "{}";
    public int Coins = 100;
    public int Chips = 500;
    public double Points = 1500;
    public double PointsChange;
    public string League = "newbie";
    public int Division = 5;
    public string Group = "normal";
    public DateTime? GroupUntil;
    public List<Medal> Medals = new List<Medal>();
    public List<UserBooster> Boosters = new List<UserBooster>();
    public List<string> Orders = new List<string>();
    public int GamesTotal;
    public int Wins;
    public int[] PlaceCounts = new int[5];
    public int LeaguePlayed;
    public bool PromoGame;
    public int PromoTotal;
    public int PromoWin;
    public int PromoLoose;
    public List<int> PromoHistory = new List<int>();
    public bool DeflationGame;
    public int DeflationTotal;
    public int DeflationLoose;
    public bool IsBot;
    public int AutoPlay;
    public bool Online;
    public DateTime CoinsRechargedAt = DateTime.UtcNow;
    public DateTime ChipsRechargedAt = DateTime.UtcNow;
    public Dictionary<string, string> Tokens = new Dictionary<string, string>();
    public Dictionary<string, long> Expiries = new Dictionary<string, long>();
}
