// Stand-in for the game server's podium: a finished game's places, rating log, medals, ladder and score table.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class Podium
{
    public static JsonObject Build(Game game, User user)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            JsonObject result = new JsonObject();
            JsonArray podium = new JsonArray();
            for (int seat = 1; seat <= 4; seat++)
            {
                result[seat.ToString()] = game.Places[seat];
                User player = store.FindUser(game.Seats[seat]);
                if (player == null)
                {
                    continue;
                }
                JsonObject item = new JsonObject
                {
                    ["id"] = player.Id,
                    ["uid"] = player.Id,
                    ["screen_name"] = player.ScreenName,
                    ["position"] = seat,
                    ["place"] = game.Places[seat],
                    ["league"] = player.League,
                    ["division"] = player.Division,
                    ["photo"] = player.Photo
                };
                UserJson.AddPromo(item, player);
                podium.Add(item);
            }
            JsonArray rating = new JsonArray();
            foreach (RatingChange change in game.RatingChanges)
            {
                rating.Add(new JsonObject
                {
                    ["user_id"] = change.UserId,
                    ["source"] = change.Source,
                    ["sourcex"] = change.SourceX,
                    ["rating_change"] = change.Change
                });
            }
            List<Medal> medals;
            if (user == null || !game.MedalsAfter.TryGetValue(user.Id, out medals))
            {
                medals = new List<Medal>();
            }
            JsonArray table = new JsonArray();
            foreach (JsonObject row in game.Table)
            {
                table.Add(row.DeepClone());
            }
            JsonObject answer = new JsonObject
            {
                ["game"] = new JsonObject
                {
                    ["id"] = game.Id,
                    ["bid"] = game.Bid,
                    ["privacy"] = game.Type,
                    ["leader"] = game.Leader,
                    ["short"] = game.Short ? 1 : 0,
                    ["gametype"] = game.Rules
                },
                ["result"] = result,
                ["podium"] = podium,
                ["rating"] = rating,
                ["medals"] = UserJson.Medals(medals),
                ["table"] = table
            };
            if (user != null)
            {
                string division = Settlement.DivisionKey(user);
                JsonArray after;
                answer["hall"] = new JsonObject
                {
                    ["points"] = user.Points,
                    ["league"] = user.League,
                    ["division"] = user.Division,
                    ["before"] = HallBefore(game, user),
                    ["after"] = game.HallAfter.TryGetValue(division, out after) ? after.DeepClone() : UserJson.Hall(user.League, user.Division)
                };
            }
            return answer;
        }
    }

    private static JsonNode HallBefore(Game game, User user)
    {
        foreach (KeyValuePair<string, JsonArray> pair in game.HallBefore)
        {
            foreach (JsonNode row in pair.Value)
            {
                if ((string)row["uid"] == user.Id)
                {
                    return pair.Value.DeepClone();
                }
            }
        }
        return new JsonArray();
    }
}
