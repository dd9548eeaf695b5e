using System;
using System.IO;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

public class DebugToolsTests
{
    private const string Panel = "Canvas/ApiTestHttp";
    private const string Rooms = "Canvas/Rooms";

    /// <summary>
    /// DebugMode is switched on in the loaded GameSettings asset before SignUp, ahead of the menu
    /// being shown.
    /// </summary>
    private static GameRun DebugRun(string name)
    {
        var run = new GameRun();
        Resources.Load<GameSettings>("Joker/Settings").DebugMode = true;
        run.SignUp(name);
        return run;
    }

    /// <summary>
    /// The panel's Output text; Send returns it once the reply has arrived.
    /// </summary>
    private static string Output => GameObject.Find(Panel + "/Output").GetComponent<TMPro.TextMeshProUGUI>().text;

    private static string Send(GameRun run, string method, Func<bool> until)
    {
        // The send command itself must print nothing; the predicate then waits, with a limit of
        // 10, for the reply text.
        Assert.Equal("", Host.Execute($"send {Panel} {method}"));
        run.Until(until, 10);
        return Output;
    }

    [Fact]
    public void ApiTestPanelOpensInDebugModeAndWritesRepliesToOutput()
    {
        using var run = DebugRun("Debby");
        // Waits until the menu's online mark reads Online, then checks that the panel does not
        // exist until ApiTest is pressed.
        run.Until(() => Host.Execute("show MarkOnline").Contains("label \"Online\""), 10);
        Assert.Null(GameObject.Find(Panel));
        Host.Execute("send Canvas/DebugMode/Container/ApiTest Press");
        Assert.NotNull(GameObject.Find(Panel));

        Assert.Contains("\"Debby\"", Send(run, "GetTop", () => Output.Contains("Debby")));
        // A new user is expected to start with 100 coins.
        Assert.Contains("\"amount\" : 100", Send(run, "GetCoins", () => Output.Contains("amount")));
        Host.Execute($"type {Panel}/AmountInput 77");
        // SetCoins takes the amount typed into AmountInput, and the reply lists coins and chips;
        // the store must hold 77 too.
        Assert.Equal("{\"coins\":77,\"chips\":500}", Send(run, "SetCoins", () => Output.Contains("coins\":77")));
        Assert.Equal(77, Store.Instance.FindUserByEmail("debby@mail.example").Coins);
        Assert.Contains("/uploads/", Send(run, "SetAvatar", () => Output.Contains("photo")));
        var debby = Store.Instance.FindUserByEmail("debby@mail.example");
        // Photo and country are captured before PutProfileProperties, so the test can see that it
        // changes the photo but leaves the password and country as they were.
        var (photo, country) = (debby.Photo, debby.Country);
        Assert.Contains("success", Send(run, "PutProfileProperties", () => Output.Contains("status")));
        Assert.Equal(("secret123", country), (debby.Password, debby.Country));
        Assert.NotEqual(photo, debby.Photo);
        Host.Execute($"type {Panel}/BotInput 1");
        // SetBot with 1 typed in must set AutoPlay on the server record.
        Assert.Equal("{\"bot\":1}", Send(run, "SetBot", () => Output.Contains("bot")));
        Assert.Equal(1, debby.AutoPlay);
        Assert.StartsWith("{\"pong\":", Send(run, "Ping", () => Output.Contains("pong")));
    }

    [Fact]
    public void FinishGameReachesThePodiumAndSavePodiumDebugWritesItsFiles()
    {
        using var run = DebugRun("Finn");
        Host.Execute("send Canvas MainMenuToSelectGame");
        run.Until(() => GameObject.Find("Canvas/SelectGame") != null);
        Host.RunFor(0.5f);
        Host.Execute("send Canvas/SelectGame PrepareNewGame");
        run.Until(() => JokerGame.Instance != null && JokerGame.Instance.Players[0].UserItem.Uid != null, 40);
        var game = JokerGame.Instance;

        // FinishGame 1 ends the game with the local player first, which the server's record must
        // show as place 1.
        Host.Execute("send Game FinishGame 1");
        run.Until(() => game.Podium.Animation.isPlaying || game.PodiumPromoStart.Animation.isPlaying);
        var record = Store.Instance.FindGame(game.GameId);
        Assert.Equal(1, record.Places[record.SeatOf(game.Players[0].UserItem.Uid)]);

        // Saving the podium in debug mode writes two text files into the run's data path, one for
        // the podium and one for the rating before the game, both named with the game id; the
        // button hides afterwards.
        Host.Execute("send Game/PodiumView SavePodiumDebug");
        var podium = Directory.GetFiles(run.DataPath, "* 1 podium for " + game.GameId + ".txt").Single();
        Assert.Contains("\"result\"", File.ReadAllText(podium));
        Assert.Single(Directory.GetFiles(run.DataPath, "* 0 rating before " + game.GameId + ".txt"));
        Assert.False(game.Podium.SavePodiumButtonDebug.activeSelf);
    }

    [Fact]
    public void DebugRoomsCreateListJoinViewStartLeaveAndDropByRoomId()
    {
        using var run = DebugRun("Rolf");
        // Console output is swapped for a synchronized writer so that client log lines can be
        // searched.
        var text = new StringWriter();
        var log = TextWriter.Synchronized(text);
        string Logged()
        {
            // Locks the synchronized wrapper, the object its writes lock, so the buffer is not
            // read mid-write.
            lock (log)
            {
                return text.ToString();
            }
        }
        var console = Console.Out;
        Console.SetOut(log);
        try
        {
            Host.Execute("send Canvas/DebugMode/Container/ApiTest Press");
            Host.Execute($"send {Panel} OpenRooms");
            Host.Execute($"type {Rooms}/RoomList/TypeInput 1");
            Host.Execute($"type {Rooms}/RoomList/BidInput 100");
            // Creates two rooms, Den and Dom, with type 1 and bid 100, waiting for each to reach
            // the store before the next.
            foreach (var name in new[] { "Den", "Dom" })
            {
                Host.Execute($"type {Rooms}/RoomList/NameInput {name}");
                Host.Execute($"send {Rooms}/RoomList PrepareRoom");
                run.Until(() => Store.Instance.Rooms.Any(r => r.Name == name));
            }
            // A bid of 100000 must be refused with a no chips log line; one more frame then
            // confirms the refusal threw no NullReferenceException.
            Host.Execute($"type {Rooms}/RoomList/BidInput 100000");
            Host.Execute($"send {Rooms}/RoomList PrepareRoom");
            run.Until(() => Logged().Contains("no chips"));
            Host.Frame();
            Assert.DoesNotContain("NullReferenceException", Logged());
            var den = Store.Instance.Rooms.Single(r => r.Name == "Den");
            var dom = Store.Instance.Rooms.Single(r => r.Name == "Dom");
            // Den is expected to carry the password 1234567890.
            Assert.Equal("1234567890", den.Password);
            var list = GameObject.Find(Rooms + "/RoomList/List").transform;
            Host.Execute($"send {Rooms}/RoomList UpdateRoomList");
            run.Until(() => list.childCount == 2);

            // The first list item is Den; joining it sets the room id and opens the waiting view,
            // with the master present in the room.
            Host.Execute($"send {Rooms}/RoomList/List/RoomItem(Clone) JoinByRoomId");
            run.Until(() => GameRun.Managers.Preferences.RoomId == den.Id && GameObject.Find(Rooms + "/RoomWaiting") != null);
            Assert.NotNull(den.Find(den.MasterId));
            Host.Execute($"send {Rooms}/RoomWaiting ViewRoom");
            Host.Execute($"send {Rooms}/RoomWaiting StartRoom");
            // Starting while not everybody is ready is rejected, so Den never starts.
            run.Until(() => Logged().Contains("ViewRoom. response: {\"id\":\"" + den.Id) && Logged().Contains("not everybody is ready"));
            Assert.False(den.Started);
            // Leaving makes the server drop Den, leaving one room in the list.
            Host.Execute($"send {Rooms}/RoomWaiting LeaveRoom");
            run.Until(() => Store.Instance.FindRoom(den.Id) == null);
            Host.Execute($"send {Rooms}/RoomList UpdateRoomList");
            run.Until(() => list.childCount == 1);

            Host.Execute($"send {Rooms}/RoomList/List/RoomItem(Clone) JoinByRoomId");
            run.Until(() => GameRun.Managers.Preferences.RoomId == dom.Id);
            // DropRoom deletes Dom, emptying the list.
            Host.Execute($"send {Rooms}/RoomWaiting DropRoom");
            run.Until(() => Store.Instance.FindRoom(dom.Id) == null);
            Host.Execute($"send {Rooms}/RoomList UpdateRoomList");
            run.Until(() => list.childCount == 0);
        }
        finally
        {
            // Restores the console even when an assertion fails.
            Console.SetOut(console);
        }
    }
}
