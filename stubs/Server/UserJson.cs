// Stand-in for the game server's user serializers: the user shapes the client's DTOs read.
using System.Globalization;
using System.Text.Json.Nodes;

namespace StandInServer;

public static class UserJson
{
    public static string Date(DateTime? date)
    {
        return date.HasValue ? date.Value.ToUniversalTime().ToString("yyyy-MM-ddTHH:mm:ssZ", CultureInfo.InvariantCulture) : "0";
    }

    public static JsonObject Item(User user, int seat)
    {
        return new JsonObject
        {
            ["id"] = user.Id,
            ["uid"] = user.Id,
            ["screen_name"] = user.ScreenName ?? "",
            ["country"] = user.Country ?? "",
            ["league"] = user.League,
            ["division"] = user.Division,
            ["position"] = seat,
            ["rating"] = user.Points,
            ["state"] = user.IsBot || user.Online ? 1 : 0,
            ["photo"] = user.Photo,
            ["thumb"] = user.Photo,
            ["thumb_small"] = user.Photo
        };
    }

    public static JsonObject Profile(User user)
    {
        JsonObject photo = new JsonObject { ["url"] = user.Photo };
        foreach (string size in new[] { "thumb102", "thumb113", "thumb144", "thumb210" })
        {
            photo[size] = new JsonObject { ["url"] = user.Photo };
        }
        JsonObject data = new JsonObject
        {
            ["id"] = user.Id,
            ["uid"] = user.Email,
            ["provider"] = "email",
            ["screen_name"] = user.ScreenName,
            ["email"] = user.Email,
            ["photo"] = photo,
            ["payed_group"] = user.Group,
            ["country"] = user.Country,
            ["coins"] = user.Coins,
            ["chips"] = user.Chips,
            ["league"] = user.League,
            ["division"] = user.Division,
            ["promo_game_win"] = user.PromoWin,
            ["promo_game_loose"] = user.PromoLoose,
            ["games_cnt"] = user.GamesTotal
        };
        int league = Ladder.LeagueIndex(user.League);
        foreach (string rules in new[] { "classic", "popular", "negative" })
        {
            data[rules + "_league"] = league;
            data[rules + "_best_league"] = league;
            data[rules + "_best_place"] = BestPlace(user);
        }
        return new JsonObject { ["data"] = data };
    }

    public static JsonObject Rating(User user)
    {
        JsonObject rating = new JsonObject
        {
            ["screen_name"] = user.ScreenName,
            ["online"] = user.IsBot || user.Online,
            ["country"] = user.Country,
            ["coins"] = user.Coins,
            ["chips"] = user.Chips,
            ["points"] = user.Points,
            ["points_change"] = user.PointsChange,
            ["photo"] = user.Photo,
            ["position"] = Ladder.Position(user),
            ["league"] = user.League,
            ["league_position"] = Ladder.LeaguePosition(user),
            ["division"] = user.Division,
            ["division_position"] = Ladder.DivisionPosition(user),
            ["division_min"] = Ladder.Min(user),
            ["division_max"] = Ladder.Max(user),
            ["first_place"] = user.PlaceCounts[1],
            ["second_place"] = user.PlaceCounts[2],
            ["third_place"] = user.PlaceCounts[3],
            ["forth_place"] = user.PlaceCounts[4],
            ["games_total"] = user.GamesTotal,
            ["wins"] = user.Wins,
            ["group"] = user.Group,
            ["group_until"] = Date(user.GroupUntil)
        };
        AddPromo(rating, user);
        rating["medals"] = Medals(user.Medals);
        rating["boosters"] = Boosters(user);
        return rating;
    }

    public static JsonObject Info(User user)
    {
        JsonObject info = new JsonObject
        {
            ["screen_name"] = user.ScreenName,
            ["country"] = user.Country,
            ["coins"] = user.Coins,
            ["chips"] = user.Chips,
            ["points"] = user.Points,
            ["info"] = new JsonObject { ["photo"] = user.Photo },
            ["league"] = user.League,
            ["league_position"] = Ladder.LeaguePosition(user),
            ["division"] = user.Division,
            ["division_position"] = Ladder.DivisionPosition(user)
        };
        AddPromo(info, user);
        info["medals"] = Medals(user.Medals);
        return info;
    }

    public static JsonObject HallRow(User user, int divisionPosition)
    {
        JsonObject row = new JsonObject
        {
            ["uid"] = user.Id,
            ["screen_name"] = user.ScreenName,
            ["league"] = user.League,
            ["division"] = user.Division,
            ["points"] = user.Points,
            ["points_change"] = user.PointsChange,
            ["medals"] = user.Medals.Count,
            ["country"] = user.Country,
            ["photo"] = user.Photo,
            ["division_position"] = divisionPosition,
            ["league_played"] = user.LeaguePlayed
        };
        AddPromo(row, user);
        return row;
    }

    public static JsonArray Hall(string league, int division)
    {
        JsonArray hall = new JsonArray();
        List<User> members = Ladder.Division(league, division);
        for (int i = 0; i < members.Count; i++)
        {
            hall.Add(HallRow(members[i], i + 1));
        }
        return hall;
    }

    public static JsonObject TopRow(User user)
    {
        return new JsonObject
        {
            ["uis"] = user.Id,
            ["coins"] = user.Coins,
            ["screen_name"] = user.ScreenName,
            ["country"] = user.Country,
            ["photo"] = user.Photo,
            ["league"] = user.League,
            ["division"] = user.Division,
            ["points"] = user.Points,
            ["medals"] = user.Medals.Count
        };
    }

    public static void AddPromo(JsonObject target, User user)
    {
        target["promo_game"] = user.PromoGame;
        target["promo_total"] = user.PromoTotal;
        target["promo_win"] = user.PromoWin;
        target["promo_loose"] = user.PromoLoose;
        JsonArray history = new JsonArray();
        foreach (int result in user.PromoHistory)
        {
            history.Add(result);
        }
        target["promo_history"] = history;
        target["deflation_game"] = user.DeflationGame;
        target["deflation_total"] = user.DeflationTotal;
        target["deflation_loose"] = user.DeflationLoose;
    }

    public static JsonArray Medals(IEnumerable<Medal> medals)
    {
        JsonArray list = new JsonArray();
        foreach (Medal medal in medals)
        {
            list.Add(new JsonObject
            {
                ["codename"] = medal.Codename,
                ["name"] = medal.Name,
                ["medal_size"] = medal.MedalSize,
                ["notify"] = medal.Notify
            });
        }
        return list;
    }

    public static JsonArray Boosters(User user)
    {
        JsonArray list = new JsonArray();
        foreach (UserBooster booster in user.Boosters)
        {
            list.Add(new JsonObject
            {
                ["id"] = booster.Id,
                ["user_id"] = user.Id,
                ["booster_id"] = booster.BoosterId,
                ["size"] = booster.Size,
                ["active"] = booster.Active,
                ["end_date"] = Date(booster.EndDate)
            });
        }
        return list;
    }

    private static int BestPlace(User user)
    {
        for (int place = 1; place <= 4; place++)
        {
            if (user.PlaceCounts[place] > 0)
            {
                return place;
            }
        }
        return 0;
    }
}
