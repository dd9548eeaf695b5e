// Stand-in for the game server's /api/room paths: private tables with a bid, password, ready flags and bots for free seats.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class RoomEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/api/room/prepare", Handler.Signed(Prepare));
        app.MapGet("/api/room/list", Handler.Signed(List));
        app.MapGet("/api/room/view", Handler.Signed(View));
        app.MapPost("/api/room/join", Handler.Signed(Join));
        app.MapPost("/api/room/start", Handler.Signed(Start));
        app.MapPost("/api/room/kick", Handler.Signed(Kick));
        app.MapPost("/api/room/drop", Handler.Signed(Drop));
        app.MapPost("/api/room/leave", Handler.Signed(Leave));
        app.MapPost("/api/room/ready", Handler.Signed(Ready));
    }

    private static IResult Prepare(User user, Fields fields)
    {
        int rules = fields.Int("type", 1);
        int bid = fields.Int("bid", -1);
        if (rules < 1 || rules > 3)
        {
            return Reply.Error("wrong type");
        }
        if (bid < 0)
        {
            return Reply.Error("wrong bid");
        }
        Store store = Store.Instance;
        lock (store.Lock)
        {
            if (user.Chips < bid / 4)
            {
                return Reply.Error("no chips", 402);
            }
            Room room = new Room();
            room.Id = store.NewId("r");
            room.Name = fields.Has("name") ? fields["name"] : user.ScreenName;
            room.Password = fields.Has("password") ? fields["password"] : null;
            room.Bid = bid;
            room.Rules = rules;
            room.Short = fields.Bool("short");
            room.MasterId = user.Id;
            Game game = new Game();
            game.Id = store.NewId("g");
            game.Type = 2;
            game.Rules = rules;
            game.Short = room.Short;
            game.Bid = bid;
            game.RoomId = room.Id;
            room.GameId = game.Id;
            store.Rooms.Add(room);
            store.Games.Add(game);
            JsonObject answer = new JsonObject
            {
                ["room_id"] = room.Id,
                ["bid"] = room.Bid,
                ["gametype"] = room.Rules,
                ["name"] = room.Name,
                ["short"] = room.Short,
                ["game_id"] = game.Id,
                ["master"] = room.MasterId
            };
            if (room.Password != null)
            {
                answer["passcode"] = room.Password;
            }
            return Reply.Json(answer);
        }
    }

    private static IResult List(User user)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            JsonArray rooms = new JsonArray();
            foreach (Room room in store.Rooms.Where(r => !r.Started))
            {
                rooms.Add(RoomJson(room));
            }
            return Reply.Json(new JsonObject { ["data"] = rooms });
        }
    }

    private static IResult View(User user, Fields fields)
    {
        return InRoom(fields, room =>
        {
            if (room.Find(room.MasterId) == null)
            {
                return Reply.Error("room not found", 404);
            }
            if (room.Find(user.Id) == null)
            {
                return Reply.Error("not in the room", 403);
            }
            return Reply.Json(RoomJson(room));
        }, null);
    }

    private static IResult Join(User user, Fields fields)
    {
        bool joined = false;
        return InRoom(fields, room =>
        {
            if (room.Find(user.Id) == null)
            {
                if (room.Started)
                {
                    return Reply.Error("game already started");
                }
                if (!string.IsNullOrEmpty(room.Password) && room.Password != fields["password"])
                {
                    return Reply.Error("wrong password", 403);
                }
                if (room.Players.Count >= 4)
                {
                    return Reply.Error("room is full");
                }
                if (user.Chips < room.Bid / 4)
                {
                    return Reply.Error("no chips", 402);
                }
                room.Players.Add(new RoomPlayer { UserId = user.Id });
                SyncSeats(room);
                joined = true;
            }
            return null;
        }, room =>
        {
            if (joined)
            {
                GameHub.RoomEvent(room, "room_join", user.Id);
            }
            return Reply.Json(new JsonObject { ["room"] = room.Id, ["game"] = room.GameId, ["master"] = room.MasterId });
        });
    }

    private static IResult Start(User user, Fields fields)
    {
        Game game = null;
        return InRoom(fields, room =>
        {
            if (room.MasterId != user.Id)
            {
                return Reply.Error("only the master starts the game", 403);
            }
            if (room.Started)
            {
                return Started(room);
            }
            if (room.Players.Count < 4 || room.Players.Any(p => !p.Ready))
            {
                return Reply.Error("not everybody is ready");
            }
            room.Started = true;
            SyncSeats(room);
            game = Store.Instance.FindGame(room.GameId);
            return null;
        }, room =>
        {
            GameHub.StartRoomGame(room, game);
            return Started(room);
        });
    }

    private static IResult Kick(User user, Fields fields)
    {
        string kicked = fields["user_id"];
        return InRoom(fields, room =>
        {
            if (room.MasterId != user.Id)
            {
                return Reply.Error("only the master kicks", 403);
            }
            if (room.Started)
            {
                return Reply.Error("game already started");
            }
            RoomPlayer player = room.Find(kicked);
            if (player == null || kicked == room.MasterId)
            {
                return Reply.Error("player not in the room", 404);
            }
            room.Players.Remove(player);
            SyncSeats(room);
            return null;
        }, room =>
        {
            GameHub.RoomEvent(room, "room_kick", kicked);
            return Reply.Ok();
        });
    }

    private static IResult Drop(User user, Fields fields)
    {
        return InRoom(fields, room =>
        {
            if (room.MasterId != user.Id)
            {
                return Reply.Error("only the master drops the room", 403);
            }
            if (room.Started)
            {
                return Reply.Error("game already started");
            }
            Remove(room);
            return null;
        }, room =>
        {
            GameHub.RoomEvent(room, "user_disconnected", user.Id);
            return Reply.Ok();
        });
    }

    private static IResult Leave(User user, Fields fields)
    {
        return InRoom(fields, room =>
        {
            RoomPlayer player = room.Find(user.Id);
            if (player == null)
            {
                return Reply.Error("not in the room", 404);
            }
            if (room.Started)
            {
                return Reply.Error("game already started");
            }
            room.Players.Remove(player);
            if (user.Id == room.MasterId || room.Players.All(p => IsBot(p.UserId)))
            {
                Remove(room);
            }
            else
            {
                SyncSeats(room);
            }
            return null;
        }, room =>
        {
            GameHub.RoomEvent(room, "room_leave", user.Id);
            GameHub.RoomEvent(room, "user_disconnected", user.Id);
            return Reply.Ok();
        });
    }

    private static IResult Ready(User user, Fields fields)
    {
        List<User> bots = new List<User>();
        return InRoom(fields, room =>
        {
            RoomPlayer player = room.Find(user.Id);
            if (player == null)
            {
                return Reply.Error("not in the room", 404);
            }
            player.Ready = true;
            if (!room.Started && room.Players.All(p => p.Ready) && room.Players.Count < 4)
            {
                bots = Store.Instance.PickBots(4 - room.Players.Count, room.Players.Select(p => p.UserId));
                foreach (User bot in bots)
                {
                    room.Players.Add(new RoomPlayer { UserId = bot.Id, Ready = true });
                }
                SyncSeats(room);
            }
            return null;
        }, room =>
        {
            GameHub.RoomEvent(room, "ready", user.Id);
            foreach (User bot in bots)
            {
                GameHub.RoomEvent(room, "room_join", bot.Id);
                GameHub.RoomEvent(room, "ready", bot.Id);
            }
            return Reply.Ok();
        });
    }

    private static IResult InRoom(Fields fields, Func<Room, IResult> locked, Func<Room, IResult> after)
    {
        Store store = Store.Instance;
        Room room;
        lock (store.Lock)
        {
            room = store.FindRoom(fields["room_id"]);
            if (room == null)
            {
                return Reply.Error("room not found", 404);
            }
            IResult answer = locked(room);
            if (answer != null)
            {
                return answer;
            }
        }
        return after(room);
    }

    private static IResult Started(Room room)
    {
        return Reply.Json(new JsonObject { ["success"] = true, ["game"] = room.GameId });
    }

    private static JsonObject RoomJson(Room room)
    {
        Store store = Store.Instance;
        JsonArray players = new JsonArray();
        for (int i = 0; i < room.Players.Count; i++)
        {
            User player = store.FindUser(room.Players[i].UserId);
            if (player != null)
            {
                players.Add(UserJson.Item(player, i + 1));
            }
        }
        return new JsonObject
        {
            ["id"] = room.Id,
            ["bid"] = room.Bid,
            ["game"] = room.GameId,
            ["gametype"] = room.Rules,
            ["master"] = room.MasterId,
            ["name"] = room.Name,
            ["passcode"] = !string.IsNullOrEmpty(room.Password),
            ["privacy"] = 2,
            ["short"] = room.Short,
            ["players"] = players
        };
    }

    private static void SyncSeats(Room room)
    {
        Game game = Store.Instance.FindGame(room.GameId);
        if (game == null)
        {
            return;
        }
        for (int seat = 1; seat <= 4; seat++)
        {
            game.Seats[seat] = seat <= room.Players.Count ? room.Players[seat - 1].UserId : null;
        }
    }

    private static void Remove(Room room)
    {
        Store store = Store.Instance;
        store.Rooms.Remove(room);
        Game game = store.FindGame(room.GameId);
        if (game != null && game.State == 0)
        {
            store.Games.Remove(game);
        }
    }

    private static bool IsBot(string userId)
    {
        User user = Store.Instance.FindUser(userId);
        return user != null && user.IsBot;
    }
}
