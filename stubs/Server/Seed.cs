// Stand-in for the game server's database seed: products, boosters, medals and bot users from seed.json.
using System.Reflection;
using System.Text.Json.Nodes;

namespace StandInServer;

public static class Seed
{
    public static Store Load(ServerOptions options)
    {
        Store store = new Store(options);
        JsonNode root = JsonNode.Parse(ReadText(options.SeedPath));
        foreach (JsonNode node in root["products"].AsArray())
        {
            Product product = new Product();
            product.Id = (string)node["id"];
            product.NameRus = (string)node["name_rus"];
            product.Codename = (string)node["codename"];
            product.Category = (string)node["category"];
            product.Type = (string)node["type"];
            product.Size = node["size"] != null ? (int)node["size"] : 1;
            product.Price = (double)node["price"];
            product.Currency = (int)node["currency"];
            product.Priority = node["priority"] != null ? (int)node["priority"] : 0;
            product.Grant = node["grant"] != null ? node["grant"].DeepClone().AsObject() : new JsonObject();
            store.Products.Add(product);
        }
        foreach (JsonNode node in root["boosters"].AsArray())
        {
            Booster booster = new Booster();
            booster.Id = (string)node["id"];
            booster.Codename = (string)node["codename"];
            booster.Limit = (int)node["limit"];
            booster.Time = (int)node["time"];
            booster.Size = (int)node["size"];
            booster.Protect = (int)node["protect"];
            store.Boosters.Add(booster);
        }
        foreach (JsonNode node in root["medals"].AsArray())
        {
            MedalKind medal = new MedalKind();
            medal.Codename = (string)node["codename"];
            medal.Name = (string)node["name"];
            medal.MedalSize = (int)node["medal_size"];
            store.MedalKinds.Add(medal);
        }
        int highest = 0;
        foreach (JsonNode node in root["users"].AsArray())
        {
            User user = new User();
            user.Id = (string)node["id"];
            user.Email = (string)node["email"];
            user.Password = node["password"] != null ? (string)node["password"] : null;
            user.ScreenName = (string)node["screen_name"];
            user.Country = (string)node["country"];
            user.IsBot = node["bot"] != null && (bool)node["bot"];
            user.League = node["league"] != null ? (string)node["league"] : "newbie";
            user.Division = node["division"] != null ? (int)node["division"] : 5;
            user.Points = node["points"] != null ? (double)node["points"] : Ladder.Min(user);
            user.Coins = node["coins"] != null ? (int)node["coins"] : user.Coins;
            user.Chips = node["chips"] != null ? (int)node["chips"] : user.Chips;
            store.Users.Add(user);
            int number;
            if (int.TryParse(user.Id.Substring(1), out number))
            {
                highest = Math.Max(highest, number);
            }
        }
        store.SkipIds(highest);
        return store;
    }

    private static string ReadText(string path)
    {
        if (!string.IsNullOrEmpty(path))
        {
            return File.ReadAllText(path);
        }
        using (Stream stream = Assembly.GetExecutingAssembly().GetManifestResourceStream("StandInServer.seed.json"))
        using (StreamReader reader = new StreamReader(stream))
        {
            return reader.ReadToEnd();
        }
    }
}
