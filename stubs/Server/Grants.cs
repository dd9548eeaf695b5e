// Stand-in for the game server's delivery of paid products: currency packs, profile groups, boosters, tables and score erasing.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class Grants
{
    private static readonly string[] _groups = { "normal", "premium", "vip" };

    public static void Apply(User user, Product product, string gameId)
    {
        Store store = Store.Instance;
        JsonObject grant = product.Grant ?? new JsonObject();
        user.Orders.Add(product.Id);
        if (grant["coins"] != null)
        {
            user.Coins += (int)grant["coins"];
        }
        if (grant["chips"] != null)
        {
            user.Chips += (int)grant["chips"];
        }
        if (grant["group"] != null)
        {
            int days = grant["days"] != null ? (int)grant["days"] : 0;
            SetGroup(user, (string)grant["group"], days);
        }
        if (grant["booster"] != null)
        {
            Booster kind = store.Boosters.FirstOrDefault(b => b.Id == (string)grant["booster"]);
            if (kind != null)
            {
                AddBooster(user, kind);
            }
        }
        if (grant["eat_game"] != null && !string.IsNullOrEmpty(gameId))
        {
            Game game = store.FindGame(gameId);
            if (game != null)
            {
                EatGame(game, user);
            }
        }
        if (grant["recover_promo"] != null)
        {
            RecoverPromo(user);
        }
    }

    public static void SetGroup(User user, string group, int days)
    {
        if (Array.IndexOf(_groups, group) >= Array.IndexOf(_groups, user.Group))
        {
            user.Group = group;
        }
        if (days > 0 && user.Group == group)
        {
            DateTime from = user.GroupUntil.HasValue && user.GroupUntil.Value > DateTime.UtcNow ? user.GroupUntil.Value : DateTime.UtcNow;
            user.GroupUntil = from.AddDays(days);
        }
    }

    public static UserBooster AddBooster(User user, Booster kind)
    {
        UserBooster owned = user.Boosters.FirstOrDefault(b => b.BoosterId == kind.Id);
        if (owned == null)
        {
            owned = new UserBooster { Id = Store.Instance.NewId("ub"), UserId = user.Id, BoosterId = kind.Id };
            user.Boosters.Add(owned);
        }
        if (kind.Time > 0)
        {
            DateTime from = owned.EndDate.HasValue && owned.EndDate.Value > DateTime.UtcNow ? owned.EndDate.Value : DateTime.UtcNow;
            owned.EndDate = from.AddSeconds(kind.Time);
        }
        else
        {
            owned.Size += Math.Max(1, kind.Limit);
        }
        return owned;
    }

    public static bool EatGame(Game game, User user)
    {
        if (!game.Settled || game.SeatOf(user.Id) == 0)
        {
            return false;
        }
        if (game.RatingChanges.Any(c => c.UserId == user.Id && c.Source == "bonus" && c.SourceX == "eat"))
        {
            return true;
        }
        double total = game.RatingChanges.Where(c => c.UserId == user.Id).Sum(c => c.Change);
        double erased = total < 0 && !user.PromoGame ? -total : 0;
        game.RatingChanges.Add(new RatingChange { UserId = user.Id, Source = "bonus", SourceX = "eat", Change = erased });
        if (erased > 0)
        {
            user.Points = Math.Round(user.Points + erased, 2);
            user.PointsChange = 0;
            if (user.DeflationGame && user.Points >= Ladder.Min(user))
            {
                user.DeflationGame = false;
                user.DeflationTotal = 0;
                user.DeflationLoose = 0;
            }
        }
        return true;
    }

    private static void RecoverPromo(User user)
    {
        if (user.PromoGame && user.PromoLoose > 0)
        {
            user.PromoLoose--;
            int last = user.PromoHistory.LastIndexOf(0);
            if (last >= 0)
            {
                user.PromoHistory.RemoveAt(last);
            }
        }
    }
}
