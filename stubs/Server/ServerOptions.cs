// Stand-in for the game's server settings: timers and billing answers a test may set.
namespace StandInServer;

public class ServerOptions
{
    public TimeSpan TurnTimeout = TimeSpan.FromSeconds(30);
    public TimeSpan BotDelay = TimeSpan.FromMilliseconds(300);
    public TimeSpan PingInterval = TimeSpan.FromSeconds(3);
    public bool StoreReceiptPays;
    public string SeedPath;
    public string UploadsPath;
    public int RatingBid = 40;
    public int CoinsRefill = 20;
    public int CoinsMax = 200;
    public int ChipsRefill = 100;
    public int ChipsMax = 2000;
    public TimeSpan RechargeInterval = TimeSpan.FromHours(1);
}
