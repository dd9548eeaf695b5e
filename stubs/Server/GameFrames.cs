// Stand-in for the game server's message payloads: the "message" object of every game frame, built from the game's state.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class GameFrames
{
    public static JsonObject Event(string type)
    {
        return new JsonObject { ["type"] = type };
    }

    public static JsonObject RoomEvent(string type, string playerId)
    {
        return new JsonObject { ["type"] = type, ["player"] = playerId ?? "" };
    }

    public static JsonObject UpdateGame(Game game, int seat, string type)
    {
        Store store = Store.Instance;
        GameRound round = game.Round;
        JsonObject message = new JsonObject
        {
            ["type"] = type,
            ["gameid"] = game.Id,
            ["gamestate"] = game.State,
            ["position"] = seat,
            ["short"] = game.Short,
            ["gametype"] = game.Rules,
            ["gameleader"] = game.Leader,
            ["gamephase"] = game.Phase,
            ["split"] = round != null && game.State == GameCodes.StateDistribution && round.AwaitingTrump
        };
        message["userlist"] = UserList(game, store);
        message["confirm"] = Confirm(game, store);
        if (game.State <= GameCodes.StateWaiting || game.State == GameCodes.StateDistributionOnAce || round == null)
        {
            return message;
        }
        message["orders"] = Orders(round);
        message["won"] = Ints(round.Won);
        message["wait_for"] = round.WaitFor;
        bool ordering = game.State == GameCodes.StateOrder;
        message["orders_available"] = ordering ? Ints(round.OrdersAvailable(round.WaitFor)) : new JsonArray();
        message["trump"] = round.AwaitingTrump ? GameCodes.NoSuit : round.Trump;
        message["trumprank"] = round.TrumpCard == null ? GameCodes.NoSuit : round.TrumpCard.Rank;
        message["table"] = ScoreTable(game);
        bool hitting = game.State == GameCodes.StateHit && round.WaitFor == seat && seat > 0;
        message["tricks_available"] = hitting ? Cards(round.Playable(seat), c => c.Seat) : new JsonArray();
        message["cards"] = AllCards(game);
        return message;
    }

    public static JsonObject DrawLeader(Game game)
    {
        JsonArray cards = new JsonArray();
        cards.Add(game.LeaderDrawFirst.ToJson(GameCodes.StatusFirstOnAce));
        foreach (GameCard card in game.LeaderDraw)
        {
            cards.Add(card.ToJson(card.Seat + GameCodes.StatusTableBase));
        }
        return new JsonObject
        {
            ["type"] = "draw_leader",
            ["gameid"] = game.Id,
            ["gamestate"] = GameCodes.StateDistributionOnAce,
            ["gameleader"] = game.Leader,
            ["cards"] = cards
        };
    }

    public static JsonObject WaitFor(Game game)
    {
        GameRound round = game.Round;
        JsonObject message = new JsonObject
        {
            ["type"] = "wait_for",
            ["gameid"] = game.Id,
            ["gamestate"] = game.State,
            ["gamephase"] = game.Phase,
            ["wait_for"] = round.WaitFor,
            ["orders"] = Orders(round)
        };
        bool ordering = game.State == GameCodes.StateOrder;
        message["orders_available"] = ordering ? Ints(round.OrdersAvailable(round.WaitFor)) : new JsonArray();
        message["cards_on_table"] = TableOrLastTrick(round);
        message["won"] = Ints(round.Won);
        return message;
    }

    public static JsonObject UpdateWaitFor(Game game, int seat)
    {
        GameRound round = game.Round;
        return new JsonObject
        {
            ["type"] = "update_wait_for",
            ["gameid"] = game.Id,
            ["gamestate"] = game.State,
            ["gamephase"] = game.Phase,
            ["wait_for"] = seat,
            ["tricks_available"] = Cards(round.Playable(seat), c => c.Seat)
        };
    }

    public static JsonObject Results(Game game)
    {
        GameRound round = game.Round;
        return new JsonObject
        {
            ["type"] = "results",
            ["gameid"] = game.Id,
            ["gamestate"] = GameCodes.StateResults,
            ["gamephase"] = game.Phase,
            ["orders"] = Orders(round),
            ["cards_on_table"] = Cards(round.LastTrick, c => c.Seat + GameCodes.StatusLastTrickBase),
            ["won"] = Ints(round.Won),
            ["table"] = ScoreTable(game)
        };
    }

    public static JsonObject GameDeal(Game game)
    {
        return new JsonObject
        {
            ["type"] = "gamedeal",
            ["gameid"] = game.Id,
            ["gamestate"] = game.State,
            ["gamephase"] = game.Phase
        };
    }

    public static JsonObject GameDone(Game game)
    {
        return new JsonObject
        {
            ["type"] = "gamedone",
            ["gameid"] = game.Id,
            ["gamestate"] = GameCodes.StateGameDone,
            ["table"] = ScoreTable(game)
        };
    }

    public static JsonObject UserMissed(Game game, int seat)
    {
        return new JsonObject { ["type"] = "user_missed", ["gameid"] = game.Id, ["missed"] = seat };
    }

    public static JsonObject UserRecovered(Game game, int seat)
    {
        return new JsonObject { ["type"] = "user_recovered", ["gameid"] = game.Id, ["recovered"] = seat };
    }

    public static JsonObject Chat(Game game, int seat, string payload, string product)
    {
        return new JsonObject
        {
            ["type"] = "chat",
            ["gameid"] = game.Id,
            ["sender"] = seat,
            ["message"] = payload ?? "",
            ["product"] = product ?? ""
        };
    }

    public static JsonObject ChannelError(string error)
    {
        return new JsonObject { ["type"] = "channel_error", ["error"] = error };
    }

    private static JsonArray UserList(Game game, Store store)
    {
        JsonArray list = new JsonArray();
        for (int seat = 1; seat <= 4; seat++)
        {
            User user = game.Seats[seat] == null ? null : store.Users.FirstOrDefault(u => u.Id == game.Seats[seat]);
            if (user == null)
            {
                continue;
            }
            JsonObject item = UserJson.Item(user, seat);
            if (game.State > GameCodes.StateWaiting)
            {
                item["state"] = game.Missed[seat] ? 0 : 1;
            }
            list.Add(item);
        }
        return list;
    }

    private static JsonObject Confirm(Game game, Store store)
    {
        JsonObject confirm = new JsonObject();
        Room room = game.RoomId == null ? null : store.Rooms.FirstOrDefault(r => r.Id == game.RoomId);
        for (int seat = 1; seat <= 4; seat++)
        {
            string userId = game.Seats[seat];
            if (userId == null || confirm.ContainsKey(userId))
            {
                continue;
            }
            bool ready = true;
            if (room != null && game.State == GameCodes.StateWaiting)
            {
                RoomPlayer player = room.Find(userId);
                ready = player != null && player.Ready;
            }
            confirm[userId] = ready;
        }
        return confirm;
    }

    private static JsonObject Orders(GameRound round)
    {
        JsonObject orders = new JsonObject();
        for (int seat = 1; seat <= 4; seat++)
        {
            if (round.Orders[seat].HasValue)
            {
                orders[seat.ToString()] = round.Orders[seat].Value;
            }
        }
        return orders;
    }

    private static JsonArray TableOrLastTrick(GameRound round)
    {
        if (round.Table.Count > 0)
        {
            return Cards(round.Table, c => c.Seat + GameCodes.StatusTableBase);
        }
        return Cards(round.LastTrick, c => c.Seat + GameCodes.StatusLastTrickBase);
    }

    private static JsonArray AllCards(Game game)
    {
        GameRound round = game.Round;
        JsonArray cards = new JsonArray();
        if (game.State >= GameCodes.StateGameDone)
        {
            return cards;
        }
        foreach (GameCard card in round.VisibleHandCards())
        {
            cards.Add(card.ToJson(card.Seat));
        }
        foreach (GameCard card in round.Table)
        {
            cards.Add(card.ToJson(card.Seat + GameCodes.StatusTableBase));
        }
        foreach (GameCard card in round.LastTrick)
        {
            cards.Add(card.ToJson(card.Seat + GameCodes.StatusLastTrickBase));
        }
        if (round.TrumpCard != null)
        {
            cards.Add(round.TrumpCard.ToJson(GameCodes.StatusTrump));
        }
        return cards;
    }

    private static JsonArray ScoreTable(Game game)
    {
        JsonArray table = new JsonArray();
        foreach (JsonObject row in game.Table)
        {
            table.Add(row.DeepClone());
        }
        return table;
    }

    private static JsonArray Cards(IEnumerable<GameCard> cards, Func<GameCard, int> status)
    {
        JsonArray list = new JsonArray();
        foreach (GameCard card in cards)
        {
            list.Add(card.ToJson(status(card)));
        }
        return list;
    }

    private static JsonArray Ints(IEnumerable<int> values)
    {
        JsonArray list = new JsonArray();
        foreach (int value in values)
        {
            list.Add(value);
        }
        return list;
    }
}
