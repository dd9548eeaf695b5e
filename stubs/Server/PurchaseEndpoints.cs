// Stand-in for the game server's /api/purchase paths: the catalogue, boosters, coin/chip purchases and store receipts.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class PurchaseEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/api/purchase/list", List);
        app.MapGet("/api/purchase/boosters", Boosters);
        app.MapPost("/api/purchase/internal", Handler.Signed(Internal));
        app.MapPost("/api/purchase/google", Handler.Signed(Google));
    }

    private static IResult List(HttpContext context)
    {
        return Catalogue(context, store => store.Products.Select(product => new JsonObject
        {
            ["id"] = product.Id,
            ["name_rus"] = product.NameRus,
            ["codename"] = product.Codename,
            ["category"] = product.Category,
            ["product_type"] = product.Type,
            ["product_size"] = product.Size,
            ["price"] = product.Price,
            ["currency"] = product.Currency,
            ["priority"] = product.Priority
        }));
    }

    private static IResult Boosters(HttpContext context)
    {
        return Catalogue(context, store => store.Boosters.Select(booster => new JsonObject
        {
            ["id"] = booster.Id,
            ["codename"] = booster.Codename,
            ["limit"] = booster.Limit,
            ["time"] = booster.Time,
            ["size"] = booster.Size,
            ["protect"] = booster.Protect
        }));
    }

    private static IResult Catalogue(HttpContext context, Func<Store, IEnumerable<JsonObject>> rows)
    {
        Sessions.Authorize(context);
        Store store = Store.Instance;
        lock (store.Lock)
        {
            JsonArray data = new JsonArray();
            foreach (JsonObject row in rows(store))
            {
                data.Add(row);
            }
            return Reply.Json(new JsonObject { ["data"] = data });
        }
    }

    private static IResult Internal(User user, Fields fields)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            Product product = store.FindProduct(fields["product"]);
            if (product == null)
            {
                return Reply.Error("product not found", 404);
            }
            if (product.Currency != 1 && product.Currency != 2)
            {
                return Reply.Error("product is sold in the store only");
            }
            if (product.Type == "desk" && user.Orders.Contains(product.Id))
            {
                return Reply.Error("already bought");
            }
            int price = (int)Math.Round(product.Price);
            if (product.Currency == 1)
            {
                if (user.Coins < price)
                {
                    return Reply.Error("not enough coins", 402);
                }
                user.Coins -= price;
            }
            else
            {
                if (user.Chips < price)
                {
                    return Reply.Error("not enough chips", 402);
                }
                user.Chips -= price;
            }
            user.Orders.Add(product.Id);
            return Reply.Json(new JsonObject { ["success"] = true, ["product"] = product.Codename, ["coins"] = user.Coins, ["chips"] = user.Chips });
        }
    }

    private static IResult Google(User user, Fields fields)
    {
        Store store = Store.Instance;
        Product product = store.FindProduct(fields["product"]);
        if (product == null)
        {
            return Reply.Error("product not found", 404);
        }
        if (!fields.Has("purchase"))
        {
            return Reply.Error("purchase token is required");
        }
        if (!store.Options.StoreReceiptPays)
        {
            return Reply.Error("purchase is not paid", 402);
        }
        lock (store.Lock)
        {
            if (!store.Receipts.TryAdd(fields["purchase"], fields["game_id"]))
            {
                return Reply.Json(new JsonObject { ["success"] = true, ["product"] = product.Codename, ["duplicate"] = true });
            }
            Grants.Apply(user, product, fields["game_id"]);
            return Reply.Json(new JsonObject { ["success"] = true, ["product"] = product.Codename, ["coins"] = user.Coins, ["chips"] = user.Chips, ["group"] = user.Group });
        }
    }
}
