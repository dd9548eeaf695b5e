// Stand-in for the game server's table chat: charges a paid phrase, smile or gift to its sender and passes the sender's payload to the table.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class GameChat
{
    public const int CurrencyCoins = 1;
    public const int CurrencyChips = 2;
    public const string NotEnoughCash = "Not enough cash";

    public static void Send(Game game, int seat, User sender, string payload, string codename, Action<JsonObject> reply)
    {
        if (seat == 0)
        {
            return;
        }
        Product product = string.IsNullOrEmpty(codename) ? null : Store.Instance.Products.FirstOrDefault(p => p.Codename == codename);
        if (!Charge(sender, product))
        {
            reply(GameFrames.ChannelError(NotEnoughCash));
            return;
        }
        GameHub.ToGame(game.Id, GameFrames.Chat(game, seat, payload, codename));
    }

    private static bool Charge(User sender, Product product)
    {
        if (product == null || sender.Orders.Contains(product.Id))
        {
            return true;
        }
        int price = (int)Math.Round(product.Price);
        if (price <= 0)
        {
            return true;
        }
        if (product.Currency == CurrencyCoins && sender.Coins >= price)
        {
            sender.Coins -= price;
            return true;
        }
        if (product.Currency == CurrencyChips && sender.Chips >= price)
        {
            sender.Chips -= price;
            return true;
        }
        return false;
    }
}
