/*
 * Drives the menu client through rating-game and room flows, checking both Unity scene state and
 * the server's Store. Tests press UI elements by sending messages through Host.Execute and poll
 * with run.Until. Other seated players act over plain HTTP as separate signed-up clients, via
 * OtherPlayer and OpenRoom. Store.Instance is shared with the running server, so direct edits to
 * it are made under Store.Instance.Lock. Each test builds its own GameRun in a using declaration,
 * so it is disposed when the test ends.
 */
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using StandInServer;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class RoomsTests
{
    /// <summary>
    /// A missing object counts as inactive, so waiting on Active also waits for the object to be
    /// created.
    /// </summary>
    private static bool Active(string path)
    {
        var found = GameObject.Find(path);
        return found != null && found.activeInHierarchy;
    }

    /// <summary>
    /// Opens a menu screen as its button does and lets the slide finish.
    /// </summary>
    private static void Open(GameRun run, string transition, string screen)
    {
        Host.Execute("send Canvas " + transition);
        // Becoming active only means the screen is shown, so Open still waits out the slide
        // afterwards.
        run.Until(() => Active("Canvas/" + screen));
        Host.RunFor(1f);
    }

    /// <summary>
    /// Another player, signed up and acting over HTTP as their own client would.
    /// </summary>
    private static HttpClient OtherPlayer(GameRun run, string name)
    {
        var client = new HttpClient { BaseAddress = new System.Uri(run.Url) };
        // Signs the player up through POST /auth. The password and its confirmation match, and the
        // email is built from the name.
        var answer = client.PostAsync("/auth", new FormUrlEncodedContent(new Dictionary<string, string>
        {
            ["email"] = name + "@mail.example", ["password"] = "secret123", ["password_confirmation"] = "secret123",
            ["screen_name"] = name, ["country"] = "RUS"
        })).Result;
        // Copies each auth token header into the client's default headers, so every later request
        // from this client is made as this player. If the response lacks any of these headers,
        // GetValues throws and the test fails here.
        foreach (var header in new[] { "access-token", "uid", "client", "expiry", "token-type" })
        {
            client.DefaultRequestHeaders.Add(header, answer.Headers.GetValues(header).First());
        }
        return client;
    }

    /// <summary>
    /// Blocks on the request and returns the body text. The status code is not checked, so a
    /// failure shows up only in what the caller parses.
    /// </summary>
    private static string Post(HttpClient client, string path, Dictionary<string, string> fields)
    {
        return client.PostAsync(path, new FormUrlEncodedContent(fields)).Result.Content.ReadAsStringAsync().Result;
    }

    /// <summary>
    /// The master prepares a room with fixed name and bid and an optional password, then joins it
    /// like any other player. The method returns the server's record for that room.
    /// </summary>
    private static Room OpenRoom(HttpClient master, int rules, string password)
    {
        var fields = new Dictionary<string, string> { ["type"] = rules.ToString(), ["name"] = "Den", ["bid"] = "100", ["short"] = "true" };
        if (password != null)
        {
            fields["password"] = password;
        }
        // The room id comes from the prepare response's JSON and is used for the join and the
        // Store lookup.
        var prepared = SimpleJSON.JSON.Parse(Post(master, "/api/room/prepare", fields));
        var roomId = prepared["room_id"].Value;
        var join = new Dictionary<string, string> { ["room_id"] = roomId };
        if (password != null)
        {
            join["password"] = password;
        }
        // The join response is ignored; later assertions read the Store instead.
        Post(master, "/api/room/join", join);
        return Store.Instance.FindRoom(roomId);
    }

    [Fact]
    public void ShortRatingGameWaitsForFourSeatsThenLoadsGamePlay()
    {
        using var run = new GameRun();
        run.SignUp("Rita");
        Open(run, "MainMenuToSelectGame", "SelectGame");
        Host.Execute("send Canvas/SelectGame PrepareNewGameShort");

        run.Until(() => Active("Canvas/PrepareGame"));
        // Takes the waiting screen's seat views, which fill in as players are matched.
        var seats = Object.FindObjectOfType<RatingGameWaiting>().UserItemViews;
        // A seat counts as filled once its name label is non-empty, so this waits until every seat
        // is taken.
        run.Until(() => seats.All(seat => seat.ScreenName.text != ""));
        Assert.Contains("Rita", seats.Select(seat => seat.ScreenName.text));
        // Gives matchmaking and scene loading up to 30 seconds.
        run.Until(() => SceneManager.GetActiveScene().name == "game play", 30f);
        run.Until(() => GameObject.Find("LoadingScreen") == null);
        // The game id the client stored in its preferences must name a server game that was
        // prepared as short.
        Assert.True(Store.Instance.FindGame(GameRun.Managers.Preferences.GameId).Short);
    }

    [Fact]
    public void RatingGameWithoutCoinsShowsNoCoins()
    {
        using var run = new GameRun();
        run.SignUp("Poor");
        // Edits the server's user record under the Store lock so the change does not race the
        // server.
        lock (Store.Instance.Lock)
        {
            Store.Instance.FindUserByEmail("poor@mail.example").Coins = 0;
        }
        Open(run, "MainMenuToSelectGame", "SelectGame");
        Host.Execute("send Canvas/SelectGame PrepareNewGame");

        run.Until(() => PopupController.instance.GetPopup(PopupType.NoCoins).IsOpen);
        // With no coins, the NoCoins popup opens instead of the waiting screen.
        Assert.False(Active("Canvas/PrepareGame"));
    }

    [Fact]
    public void UnfinishedGameResumesFromSelectGame()
    {
        using var run = new GameRun();
        run.SignUp("Remy");
        string gameId = null;
        // Prepares a game straight through the HTTP wrapper, skipping the menu; the callback hands
        // back the game id.
        GameRun.Managers.HttpWrapper.PrepareGame(2, true, (success, dto) => gameId = dto.GameId);
        run.Until(() => gameId != null);
        MenuWebInterface.SubscribeGameChannel(gameId);
        MenuWebInterface.SubscribeUserChannel(gameId);
        // Before the game exists, ?. yields null, and null > 0 is false, so this keeps waiting
        // until the game is found with a positive state.
        run.Until(() => Store.Instance.FindGame(gameId)?.State > 0);

        Open(run, "MainMenuToSelectGame", "SelectGame");
        var resume = Object.FindObjectOfType<SelectGameView>().RatingGameRecover;
        run.Until(() => resume.gameObject.activeSelf);
        // Only the rating-game recover button may show; the room-game one stays hidden.
        Assert.False(Object.FindObjectOfType<SelectGameView>().RoomGameRecover.gameObject.activeSelf);
        Host.Execute("send Canvas/SelectGame/RatingGameRecover RecoverGame");

        run.Until(() => SceneManager.GetActiveScene().name == "game play", 30f);
        Assert.Equal(gameId, GameRun.Managers.Preferences.GameId);
    }

    [Fact]
    public void RoomListShowsTheOpenTabsRoomsAndJoinsWithAPassword()
    {
        using var run = new GameRun();
        var dora = OtherPlayer(run, "dora");
        // Sets up four rooms: open, password-locked and deserted ones under rules 1, and a rules-2
        // room from fima.
        var open = OpenRoom(dora, 1, null);
        var locked = OpenRoom(OtherPlayer(run, "egor"), 1, "pass1");
        OpenRoom(OtherPlayer(run, "fima"), 2, null);
        var deserted = OpenRoom(OtherPlayer(run, "gala"), 1, null);
        lock (Store.Instance.Lock)
        {
            // Removing the master from the players leaves the deserted room without its master.
            deserted.Players.RemoveAll(p => p.UserId == deserted.MasterId);
        }
        run.SignUp("Joiner");

        Open(run, "SelectGameToRoomList", "RoomsList");
        var root = Object.FindObjectOfType<RoomJoin>().RoomListRoot;
        run.Until(() => root.childCount > 0);
        // The first tab must list exactly two rows, the open and locked rooms. The rules-2 room
        // and the masterless room must not appear.
        Assert.Equal(2, root.childCount);

        Host.Execute("send Canvas/RoomsList/Tabs/YardTab OnClickShow");
        Host.Execute("send Canvas/RoomsList SwitchTab");
        // The Yard tab lists one row, the rules-2 room; the test then switches back to Classic.
        Assert.Equal(1, root.childCount);
        Host.Execute("send Canvas/RoomsList/Tabs/ClassicTab OnClickShow");
        Host.Execute("send Canvas/RoomsList SwitchTab");

        var rows = root.GetComponentsInChildren<RoomJoinItem>();
        // Rows expose no room id publicly, so GetRoomId reads it by reflection to pick the locked
        // room's row.
        var lockedRow = rows.First(row => GetRoomId(row) == locked.Id);
        lockedRow.Join();
        var popup = (PopupJoinRoom)PopupController.instance.GetPopup(PopupType.JoinRoom);
        run.Until(() => popup.IsOpen);
        Host.Execute("type Canvas/Popups/JoinRoom/PasswordInput pass1");
        Host.Execute("send Canvas/Popups/JoinRoom Join");
        run.Until(() => Active("Canvas/RoomsWaiting"));
        // Joiner must be seated in the locked room and nowhere in the open one.
        Assert.Contains(locked.Players, p => Store.Instance.FindUser(p.UserId).ScreenName == "Joiner");
        Assert.DoesNotContain(open.Players, p => Store.Instance.FindUser(p.UserId).ScreenName == "Joiner");
    }

    private static string GetRoomId(RoomJoinItem row)
    {
        // Reads the row's private _roomInfo field by reflection. If that field is renamed,
        // GetField returns null and this line throws.
        var info = (RoomInfo)typeof(RoomJoinItem).GetField("_roomInfo", System.Reflection.BindingFlags.Instance | System.Reflection.BindingFlags.NonPublic).GetValue(row);
        return info.RoomId;
    }

    /// <summary>
    /// Signs the master up and creates a room through the create screen, with name Den and bid 200.
    /// </summary>
    private static Room CreateRoom(GameRun run, string master)
    {
        run.SignUp(master);
        Open(run, "SelectGameToRoomCreate", "RoomsCreate");
        Host.Execute("type Canvas/RoomsCreate/RoomName Den");
        Host.Execute("send Canvas/RoomsCreate/Bid SetValue 200");
        Host.Execute("send Canvas/RoomsCreate Prepare");
        run.Until(() => Active("Canvas/RoomsWaiting"));
        // Single fails unless exactly one room exists. The asserted rules value 1 is what the
        // screen uses when no rules are chosen.
        var room = Store.Instance.Rooms.Single();
        Assert.Equal(("Den", 200, 1), (room.Name, room.Bid, room.Rules));
        return room;
    }

    [Fact]
    public void CreatedRoomStartsWhenFourAreReady()
    {
        using var run = new GameRun();
        var room = CreateRoom(run, "Master");
        var events = new List<string>();
        // Records the type of each room event the client receives, so the start event can be
        // checked after the scene loads.
        MenuWebInterface.RoomEventReceivedEvent += roomEvent => events.Add(roomEvent.Type);

        var view = Object.FindObjectOfType<RoomView>();
        Host.Execute("send Canvas/RoomsWaiting Ready");
        // Waits until every seat shows a name, that is, until the room is full.
        run.Until(() => view.RoomViewItems.All(item => item.ScreenNameLabel.text != ""));
        run.Until(() => SceneManager.GetActiveScene().name == "game play", 30f);
        Assert.True(room.Started);
        Assert.Contains("room_start", events);
    }

    [Fact]
    public void MasterKicksAPlayerThenDropsTheRoom()
    {
        using var run = new GameRun();
        var room = CreateRoom(run, "Master");
        // dora joins over HTTP, which should fill the second seat on the master's screen.
        Post(OtherPlayer(run, "dora"), "/api/room/join", new Dictionary<string, string> { ["room_id"] = room.Id });
        var view = Object.FindObjectOfType<RoomView>();
        run.Until(() => view.RoomViewItems[1].ScreenNameLabel.text == "dora");
        // Lets the seat update settle before pressing Kick.
        Host.RunFor(1f);

        Host.Execute("send Canvas/RoomsWaiting/Seat2 Kick");
        // The server must drop to one player, and the emptied second seat must show its empty
        // state.
        run.Until(() => room.Players.Count == 1 && view.RoomViewItems[1].EmptyState.activeSelf);
        Host.Execute("send Canvas/RoomsWaiting Drop");
        // Dropping deletes the room on the server and closes the waiting screen.
        run.Until(() => Store.Instance.FindRoom(room.Id) == null && !Active("Canvas/RoomsWaiting"));
    }

    [Fact]
    public void KickedPlayerAndLostMasterLeaveTheRoom()
    {
        using var run = new GameRun();
        var dora = OtherPlayer(run, "dora");
        var kicking = OpenRoom(dora, 1, null);
        var egor = OtherPlayer(run, "egor");
        var leaving = OpenRoom(egor, 1, null);
        run.SignUp("Kicked");
        Open(run, "SelectGameToRoomList", "RoomsList");
        var root = Object.FindObjectOfType<RoomJoin>().RoomListRoot;
        var me = Store.Instance.FindUserByEmail("kicked@mail.example");

        // Each pass joins one room, then has its master either kick this player or post a leave.
        // Either way the client must be sent back out of the room.
        foreach (var (room, master, exit) in new[] { (kicking, dora, "/api/room/kick"), (leaving, egor, "/api/room/leave") })
        {
            // Both rooms must be listed again before a row is picked, because the list is rebuilt
            // between passes.
            run.Until(() => root.childCount == 2);
            Host.RunFor(1f);
            root.GetComponentsInChildren<RoomJoinItem>().First(row => GetRoomId(row) == room.Id).Join();
            // ?. covers the moment before RoomView exists. Seat index 1 is where the joining
            // player appears.
            run.Until(() => Object.FindObjectOfType<RoomView>()?.RoomViewItems[1].ScreenNameLabel.text == "Kicked");
            Host.RunFor(1f);
            // The master posts with this player's id as user_id.
            Post(master, exit, new Dictionary<string, string> { ["room_id"] = room.Id, ["user_id"] = me.Id });
            run.Until(() => !Active("Canvas/RoomsWaiting"));
            // A room that no longer exists also passes through ?? true, as does one without this
            // player.
            run.Until(() => Store.Instance.FindRoom(room.Id)?.Players.All(p => p.UserId != me.Id) ?? true);
            // The master joins again before the list is refreshed, so the next pass can wait for
            // two listed rooms.
            Post(master, "/api/room/join", new Dictionary<string, string> { ["room_id"] = room.Id });
            Host.Execute("send Canvas/RoomsList UpdateList");
        }
    }
}
