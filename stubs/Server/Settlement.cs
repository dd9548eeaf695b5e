// Stand-in for the game server's end of a game: places from the score table, then points, ladder, coins or chips, medals and stats.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class Settlement
{
    private static readonly double[] _placePoints = { 0, 25, 10, -10, -25 };

    public static JsonObject ScoreRow(int[] orders, int[] taken)
    {
        JsonObject row = new JsonObject();
        for (int seat = 1; seat <= 4; seat++)
        {
            int order = orders[seat - 1];
            int tricks = taken[seat - 1];
            row[seat.ToString()] = order == tricks ? 50 * tricks + 50 : 10 * tricks;
        }
        for (int seat = 1; seat <= 4; seat++)
        {
            row[(seat + 4).ToString()] = orders[seat - 1];
        }
        for (int seat = 1; seat <= 4; seat++)
        {
            row[(seat + 8).ToString()] = taken[seat - 1];
        }
        row["17"] = 0;
        row["18"] = 0;
        return row;
    }

    public static int[] Totals(Game game)
    {
        int[] totals = new int[5];
        foreach (JsonObject row in game.Table)
        {
            if (row["5"] == null)
            {
                continue;
            }
            for (int seat = 1; seat <= 4; seat++)
            {
                JsonNode value = row[seat.ToString()];
                totals[seat] += value == null ? 0 : (int)Math.Round(double.Parse(value.ToString(), System.Globalization.CultureInfo.InvariantCulture));
            }
        }
        return totals;
    }

    public static void Finish(Game game)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            if (game.Settled)
            {
                return;
            }
            int[] totals = Totals(game);
            List<int> order = Enumerable.Range(1, 4).OrderByDescending(seat => totals[seat]).ThenBy(seat => seat).ToList();
            game.Places = new int[5];
            for (int i = 0; i < order.Count; i++)
            {
                game.Places[order[i]] = i + 1;
            }
            foreach (string division in Divisions(game))
            {
                string[] parts = division.Split('|');
                game.HallBefore[division] = UserJson.Hall(parts[0], int.Parse(parts[1]));
            }
            for (int seat = 1; seat <= 4; seat++)
            {
                User user = store.FindUser(game.Seats[seat]);
                if (user != null)
                {
                    SettleUser(game, user, game.Places[seat]);
                }
            }
            foreach (string division in Divisions(game))
            {
                string[] parts = division.Split('|');
                game.HallAfter[division] = UserJson.Hall(parts[0], int.Parse(parts[1]));
            }
            game.State = 6;
            game.Settled = true;
            Room room = game.RoomId != null ? store.FindRoom(game.RoomId) : null;
            if (room != null)
            {
                store.Rooms.Remove(room);
            }
        }
    }

    public static string DivisionKey(User user)
    {
        return user.League + "|" + user.Division;
    }

    private static IEnumerable<string> Divisions(Game game)
    {
        Store store = Store.Instance;
        return game.Seats.Skip(1).Select(id => store.FindUser(id)).Where(u => u != null).Select(DivisionKey).Distinct().ToList();
    }

    private static void SettleUser(Game game, User user, int place)
    {
        bool win = place == 1;
        user.GamesTotal++;
        user.PlaceCounts[place]++;
        if (win)
        {
            user.Wins++;
        }
        bool protectedCoins = false;
        if (game.Type == 1)
        {
            protectedCoins = RatePoints(game, user, place);
        }
        int bid = game.Bid;
        int money = win ? bid * 3 / 4 : -bid / 4;
        if (win && user.Group == "vip" && game.Type == 1)
        {
            money = bid * 115 / 100;
        }
        if (protectedCoins)
        {
            money = 0;
        }
        if (game.Type == 1)
        {
            user.Coins = Math.Max(0, user.Coins + money);
        }
        else
        {
            user.Chips = Math.Max(0, user.Chips + money);
        }
        Award(user, "first_game");
        if (win)
        {
            Award(user, "first_win");
            if (game.Type == 1)
            {
                Award(user, "first_place");
            }
        }
        game.MedalsAfter[user.Id] = user.Medals.Select(m => new Medal { Codename = m.Codename, Name = m.Name, MedalSize = m.MedalSize, Notify = m.Notify }).ToList();
    }

    private static bool RatePoints(Game game, User user, int place)
    {
        bool win = place <= 2;
        double scale = game.Short ? 0.5 : 1;
        double change = _placePoints[place] * scale;
        bool protectedLoss = false;
        double total = change;
        Log(game, user, "game", "0", change);
        if (place == 1)
        {
            double bonus = 5 * scale;
            Log(game, user, "bonus", "winner", bonus);
            total += bonus;
        }
        foreach (UserBooster owned in user.Boosters.Where(b => b.Active > 0).ToList())
        {
            Booster kind = Store.Instance.Boosters.FirstOrDefault(b => b.Id == owned.BoosterId);
            if (kind == null || (owned.EndDate.HasValue && owned.EndDate.Value < DateTime.UtcNow))
            {
                continue;
            }
            if (kind.Codename.StartsWith("booster_multiply") && change > 0)
            {
                double extra = Math.Round(change * (kind.Size - 100) / 100.0, 2);
                Log(game, user, "booster", kind.Codename, extra);
                total += extra;
            }
            else if (kind.Protect > 0 && change < 0 && owned.Size > 0 && (kind.Codename != "booster_protection_promo" || user.PromoGame))
            {
                double saved = Math.Round(-change * kind.Protect / 100.0, 2);
                Log(game, user, "protect", kind.Codename, saved);
                total += saved;
                protectedLoss = true;
                owned.Size--;
                if (owned.Size == 0)
                {
                    owned.Active = 0;
                }
            }
        }
        if (user.PromoGame && win)
        {
            Log(game, user, "promo", "win", 0);
        }
        if (user.DeflationGame && win)
        {
            Log(game, user, "deflate", "win", 0);
        }
        bool countsAsLoss = !win && !(protectedLoss && user.PromoGame);
        user.PointsChange = user.PromoGame ? 0 : total;
        user.LeaguePlayed++;
        Ladder.Apply(user, total, !countsAsLoss);
        return protectedLoss;
    }

    private static void Log(Game game, User user, string source, string sourceX, double change)
    {
        game.RatingChanges.Add(new RatingChange { UserId = user.Id, Source = source, SourceX = sourceX, Change = change });
    }

    public static bool Award(User user, string codename)
    {
        if (user.Medals.Any(m => m.Codename == codename))
        {
            return false;
        }
        MedalKind kind = Store.Instance.MedalKinds.FirstOrDefault(k => k.Codename == codename);
        user.Medals.Add(new Medal { Codename = codename, Name = kind != null ? kind.Name : codename, MedalSize = kind != null ? kind.MedalSize : 1 });
        return true;
    }
}
