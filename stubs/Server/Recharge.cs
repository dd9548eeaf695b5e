// Stand-in for the game server's free currency: a refill of coins or chips that a timer makes available below a maximum.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class Recharge
{
    public static JsonObject Coins(User user, bool claim)
    {
        ServerOptions options = Store.Instance.Options;
        return Refill(ref user.Coins, ref user.CoinsRechargedAt, claim, options.CoinsRefill, options.CoinsMax);
    }

    public static JsonObject Chips(User user, bool claim)
    {
        ServerOptions options = Store.Instance.Options;
        return Refill(ref user.Chips, ref user.ChipsRechargedAt, claim, options.ChipsRefill, options.ChipsMax);
    }

    private static JsonObject Refill(ref int amount, ref DateTime rechargedAt, bool claim, int refill, int max)
    {
        lock (Store.Instance.Lock)
        {
            int diff = 0;
            if (claim && Ready(rechargedAt) && amount < max)
            {
                int before = amount;
                amount = Math.Min(max, amount + refill);
                diff = amount - before;
                rechargedAt = DateTime.UtcNow;
            }
            return Answer(amount, diff, rechargedAt, refill, max);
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
