// Stand-in for the game server's free currency: a refill of coins or chips that a timer makes available below a maximum.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class Recharge
{
    public static JsonObject Coins(User user, bool claim)
    {
        ServerOptions options = Store.Instance.Options;
        lock (Store.Instance.Lock)
        {
            int diff = 0;
            if (claim && Ready(user.CoinsRechargedAt) && user.Coins < options.CoinsMax)
            {
                int before = user.Coins;
                user.Coins = Math.Min(options.CoinsMax, user.Coins + options.CoinsRefill);
                diff = user.Coins - before;
                user.CoinsRechargedAt = DateTime.UtcNow;
            }
            return Answer(user.Coins, diff, user.CoinsRechargedAt, options.CoinsRefill, options.CoinsMax);
        }
    }

    public static JsonObject Chips(User user, bool claim)
    {
        ServerOptions options = Store.Instance.Options;
        lock (Store.Instance.Lock)
        {
            int diff = 0;
            if (claim && Ready(user.ChipsRechargedAt) && user.Chips < options.ChipsMax)
            {
                int before = user.Chips;
                user.Chips = Math.Min(options.ChipsMax, user.Chips + options.ChipsRefill);
                diff = user.Chips - before;
                user.ChipsRechargedAt = DateTime.UtcNow;
            }
            return Answer(user.Chips, diff, user.ChipsRechargedAt, options.ChipsRefill, options.ChipsMax);
        }
    }

    private static bool Ready(DateTime rechargedAt)
    {
        return DateTime.UtcNow >= rechargedAt + Store.Instance.Options.RechargeInterval;
    }

    private static JsonObject Answer(int amount, int diff, DateTime rechargedAt, int refill, int max)
    {
        double left = (rechargedAt + Store.Instance.Options.RechargeInterval - DateTime.UtcNow).TotalSeconds;
        return new JsonObject
        {
            ["amount"] = amount,
            ["diff"] = diff,
            ["seconds"] = (int)Math.Ceiling(Math.Max(0, left)),
            ["refill"] = refill,
            ["max"] = max
        };
    }
}
