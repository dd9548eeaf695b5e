using System;
using System.IO;
using System.Linq;
using System.Reflection;
using StandInServer;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The game scene as a user plays it against the stand-in server's bots.
/// </summary>
public class GamePlayTests
{
    /// <summary>
    /// Signs up, lets the test set the user's server record, prepares a rating game (short unless
    /// told) and subscribes its channels as the menu does, then
    /// loads "game play" once the server starts the game.
    /// </summary>
    internal static GameRun EnterGame(ServerOptions options, bool shortGame = true, Action<User> before = null)
    {
        // Bots act after 20 milliseconds whatever options the caller passed, so games move
        // quickly.
        options.BotDelay = TimeSpan.FromMilliseconds(20);
        var run = new GameRun(options);
        var managers = GameRun.Managers;
        managers.Login.SignUp(LoginType.ep, "Tester", "tester@example.com", "secret12", "RUS");
        run.Until(() => managers.Login.IsSignedIn && managers.WsWrapper.IsConnectionOpen);
        // The hook gets the server's record for the new user before any game is prepared, so
        // points or promo fields set there apply to this game.
        before?.Invoke(Store.Instance.FindUserByEmail("tester@example.com"));
        string gameId = null;
        // The callback stores the id; waiting on it means the prepare reply has arrived.
        managers.HttpWrapper.PrepareGame(2, shortGame, (ok, dto) => gameId = dto.GameId);
        run.Until(() => gameId != null);
        managers.Preferences.GameId = gameId;
        bool started = false;
        // The flag latches: once a message contains "gamestart", it stays true.
        managers.WsWrapper.MessageReceived += message => started |= message.Contains("\"gamestart\"");
        // Both channels are subscribed before the wait, in time for the gamestart message.
        MenuWebInterface.SubscribeGameChannel(gameId);
        MenuWebInterface.SubscribeUserChannel(gameId);
        run.Until(() => started);
        Host.LoadScene("game play");
        // Waits until the scene has bound the local player's user id.
        run.Until(() => JokerGame.Instance != null && JokerGame.Instance.Players[0].UserItem.Uid != null);
        return run;
    }

    /// <summary>The server's sockets of a user, as the stand-in hub keeps them.</summary>
    private static CableConnection[] Sockets(string uid)
    {
        // The hub's list is private and static, so it is read through reflection; ToArray copies
        // it, and the filter walks the copy instead of the live list.
        var connections = (System.Collections.Generic.List<CableConnection>)typeof(GameHub).GetField("_connections", BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
        return connections.ToArray().Where(c => c.User.Id == uid).ToArray();
    }

    /// <summary>
    /// The last matching connection in the hub's list.
    /// </summary>
    private static CableConnection Socket(string uid) => Sockets(uid).Last();

    internal static Card[] Hand(JokerGame game)
    {
        // Inactive card objects in the hand are skipped.
        return game.Players[0].Hand.GetComponentsInChildren<Card>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    private sealed class Player
    {
        /// <summary>
        /// The flags record what the run has done, so the test can check that every step happened;
        /// PutBack becomes true after the first card drag.
        /// </summary>
        public bool Ordered, Played, PutBack, Joker, TrumpPicked, LastTrickSeen, SheetSeen;
        public string Screenshot;

        /// <summary>One user action when the game asks for one: an order, a trump, a card, a joker option.</summary>
        public void Act(JokerGame game)
        {
            // One prompt is answered per call, in this order: the order panel (animator state 2),
            // the trump picker, the first joker option panel, the joker option panel, and
            // otherwise a card.
            if (game.OrderPanel.Animator.GetInteger("state") == 2)
            {
                // Picks the lowest order from 0 to 9 whose button is both interactable and
                // enabled.
                int order = Enumerable.Range(0, 10).First(i => game.OrderPanel.Buttons[i].interactable && game.OrderPanel.Buttons[i].enabled);
                Host.Execute("send Game/OrderPanel Order " + order);
                Ordered = true;
            }
            else if (game.PickTrumpSuitPanel.GetComponent<Animator>().GetBool("open"))
            {
                Host.Execute("send Game/PickTrumpSuitPanel PickTrumpSuit 2");
                TrumpPicked = true;
            }
            else if (game.SelectJokerOptionPanelFirst.Animator.GetBool("open"))
            {
                Host.Execute("send Game/SelectJokerOptionPanelFirst SetOptionTakeMax 2");
                Joker = true;
            }
            else if (game.SelectJokerOptionPanel.Animator.GetBool("open"))
            {
                Host.Execute("send Game/SelectJokerOptionPanel SetOptionPlay");
                Joker = true;
            }
            else
            {
                float restY = game.Players[0].Hand.CardsCenter.position.y;
                // Jokers sort first; a card qualifies when it is valid, not animating and within 1
                // unit of the hand's resting height.
                var card = Hand(game).OrderByDescending(c => c.Value.Suit == CardSuit.J)
                    .FirstOrDefault(c => c.IsValid && !c.IsAnimated && Math.Abs(c.transform.position.y - restY) < 1f);
                if (card != null)
                {
                    var hand = card.transform.parent;
                    var siblings = hand.Cast<Transform>().Where(t => t.name == card.name && t.gameObject.activeSelf).ToList();
                    // Cards can share a name, so the path adds the 1-based index among active
                    // siblings with that name.
                    string path = $"Game/Bot/Hand/CardsContainer/{card.name}[{siblings.IndexOf(card.transform) + 1}]";
                    // The show output must contain the card's sprite code, which proves the path
                    // reached the intended card.
                    Assert.Contains(card.Value.GetCode(), Host.Execute("show " + path));
                    // The first drag is only 20 units and must leave the card in the hand and
                    // still valid; later drags of 400 must play the card, either moving it out of
                    // the hand or making it invalid.
                    Host.Execute($"drag {path} 0 {(PutBack ? 400 : 20)}");
                    Assert.Equal(PutBack, card.transform.parent != hand || !card.IsValid);
                    // Played turns true only from the second drag on.
                    Played |= PutBack;
                    PutBack = true;
                }
            }
        }
    }

    [Fact]
    public void PlayThroughToPodiumThenLeave()
    {
        using var run = EnterGame(new ServerOptions { TurnTimeout = TimeSpan.FromSeconds(20), StoreReceiptPays = true });
        var game = JokerGame.Instance;
        var pool = PoolManager.GetPoolParts().Single(p => p.name == "Card");
        // The card pool is expected to hold 50 objects.
        Assert.Equal(50, pool.pooling.GetAllObjects().Count);
        Assert.Equal("table_green(Clone)", GameObject.Find("Game").GetComponent<GameInitiator>().TablesRoot.GetChild(0).name);
        Assert.Equal("Tester", game.Players[0].UserItem.ScreenName);
        Assert.All(game.Players, p => Assert.False(string.IsNullOrEmpty(p.ScreenNameText.text)));

        var player = new Player();
        bool podium = false;
        run.Until(() =>
        {
            player.Act(game);
            // The first time a full four-card trick sits in the last trick helper, the test shows
            // it and checks that play is locked, then hides it and checks that the lock is
            // released.
            if (!player.LastTrickSeen && game.LastTrickHelper.GetComponentsInChildren<Card>(true).Length == 4)
            {
                Host.Execute("send Game/LastTrickHelper Show");
                Assert.True(game.LastTrickHelper.GamePlayLockCollider.activeSelf);
                Host.RunFor(0.5f);
                Host.Execute("send Game/LastTrickHelper Hide");
                Host.RunFor(0.5f);
                Assert.False(game.LastTrickHelper.GamePlayLockCollider.activeSelf);
                player.LastTrickSeen = true;
            }
            var firstLine = game.ScoreListView.ShortSheet.ScoreLineViews[0];
            if (!player.SheetSeen && firstLine.Container.activeSelf && firstLine.ScoreLineType == ScoreLineType.Normal)
            {
                // Expected sheet values come from the server's first table row: the order at key
                // seat+4 and the score at key seat.
                var record = Store.Instance.FindGame(game.GameId);
                int seat = record.SeatOf(game.Players[0].UserItem.Uid);
                int order = (int)record.Table[0][(seat + 4).ToString()], score = (int)record.Table[0][seat.ToString()];
                var point = firstLine.ScorePoints[Array.FindIndex(game.ScoreListView.ShortSheet.Names, n => n.text == "Tester")];
                // Order 0 is drawn as the pas sprite and score 0 as shtanga; other values use
                // their number as the sprite name.
                Assert.Equal(order == 0 ? "pas" : order.ToString(), point.Order.sprite.name);
                Assert.Equal(score == 0 ? "shtanga" : score.ToString(), point.Score.sprite.name);
                Host.Execute("send Game/ScoreListView Show");
                Assert.True(game.ScoreListView.GameLock.activeSelf && game.ScoreListView.Animator.GetBool("open"));
                Host.Execute("send Game/ScoreListView SaveToGalery");
                Host.Frame();
                // After one frame, at most one Joker score PNG is expected in the persistent data
                // path, and the success popup must be open.
                player.Screenshot = Directory.GetFiles(Application.persistentDataPath, "Joker score *.png").SingleOrDefault();
                Assert.True(PopupController.instance.GetPopup(PopupType.SaveScoreListSuccess).IsOpen);
                Host.Execute("send Game/ScoreListView Hide");
                Assert.False(game.ScoreListView.GameLock.activeSelf);
                player.SheetSeen = true;
            }
            // The podium flag latches once any of the four podium animations plays, which ends the
            // loop.
            podium |= game.Podium.Animation.isPlaying || game.PodiumPromoStart.Animation.isPlaying
                || game.PodiumPromoWin.Animation.isPlaying || game.PodiumPromoLose.Animation.isPlaying;
            return podium;
        }, 400);
        Assert.True(player.Ordered && player.Played && player.LastTrickSeen && player.SheetSeen);
        Assert.NotNull(player.Screenshot);
        // 0x89 is the first byte of the PNG signature.
        Assert.Equal(0x89, File.ReadAllBytes(player.Screenshot)[0]);
        Assert.False(string.IsNullOrEmpty(game.Podium.PlaceLabel.text));
        Console.WriteLine("trump picked: " + player.TrumpPicked + ", joker: " + player.Joker);

        var store = Store.Instance;
        var record = store.FindGame(game.GameId);
        bool won = record.Places[record.SeatOf(game.Players[0].UserItem.Uid)] == 1;
        // The first EatScore has no paid purchase queued, so no success popup may open even after
        // waiting.
        Host.Execute("send Game/ScoreListView EatScore");
        run.Until(() => true, 1);
        Host.RunUntilReal(() => false, 1);
        Assert.False(PopupController.instance.GetPopup(PopupType.EatGameSuccess).IsOpen);
        // With the next purchase paid, the store records the receipt against this game's id; the
        // success popup is required only when the player did not win.
        StoreTestHooks.PayNextPurchase("eat-token-1");
        Host.Execute("send Game/ScoreListView EatScore");
        run.Until(() => store.Receipts.ContainsKey("eat-token-1"));
        Assert.Equal(game.GameId, store.Receipts["eat-token-1"]);
        if (!won)
        {
            run.Until(() => PopupController.instance.GetPopup(PopupType.EatGameSuccess).IsOpen);
        }

        Host.Execute("send Game ExitToMainMenu");
        run.Until(() => SceneManager.GetActiveScene().name == "main menu");
    }

    [Fact]
    public void MissedTurnLocksPlayUntilControlIsTakenBack()
    {
        // A 2-second turn timeout lets the local player's turn run out while the test does
        // nothing.
        using var run = EnterGame(new ServerOptions { TurnTimeout = TimeSpan.FromSeconds(2) });
        var game = JokerGame.Instance;
        run.Until(() => game.UserMissedBlock.GamePlayBlock.activeSelf, 60);
        Assert.True(game.Players[0].OfflineLock.activeSelf && game.UserMissedBlock.Animator.GetBool("is open"));
        // Taking control back must clear both the play block and the player's offline lock.
        Host.Execute("send Game/UserMissedBlock OnClickRecover");
        run.Until(() => !game.UserMissedBlock.GamePlayBlock.activeSelf);
        Assert.False(game.Players[0].OfflineLock.activeSelf);
    }

    [Theory]
    [InlineData("start", 1)]
    [InlineData("win", 1)]
    [InlineData("lose", 4)]
    [InlineData("rooms", 1)]
    [InlineData("podium", 4)]
    public void FinishedGameShowsThePanelItsOutcomeCallsFor(string outcome, int place)
    {
        using var run = EnterGame(new ServerOptions { TurnTimeout = TimeSpan.FromSeconds(60) }, false, user =>
        {
            // For start, points are set one below Ladder.Max for this user; the other outcomes
            // keep their points.
            user.Points = outcome == "start" ? Ladder.Max(user) - 1 : user.Points;
            if (outcome == "win" || outcome == "lose")
            {
                // Win and lose put the user in a promo series of 3 with one game already played,
                // won or lost.
                user.PromoGame = true;
                user.PromoTotal = 3;
                user.PromoWin = outcome == "win" ? 1 : 0;
                user.PromoLoose = 1 - user.PromoWin;
                user.PromoHistory.Add(user.PromoWin);
            }
        });
        var game = JokerGame.Instance;
        var record = Store.Instance.FindGame(game.GameId);
        // The rooms outcome turns the record into a PrivacyRoom game before it finishes.
        record.Type = outcome == "rooms" ? GameCodes.PrivacyRoom : record.Type;
        Host.Execute("send Game FinishGame " + place);
        string shown = null;
        // Checks the clips in this order and keeps the first one playing; podium show is tested
        // before the rooms variant.
        run.Until(() => (shown = game.Podium.Animation.IsPlaying("podium show") ? "podium"
            : game.Podium.Animation.IsPlaying("podium show rooms") ? "rooms"
            : game.PodiumPromoStart.Animation.isPlaying ? "start"
            : game.PodiumPromoWin.Animation.isPlaying ? "win"
            : game.PodiumPromoLose.Animation.isPlaying ? "lose" : null) != null);
        Assert.Equal(outcome, shown);
        Assert.Equal(place, record.Places[record.SeatOf(game.Players[0].UserItem.Uid)]);
        if (outcome == "podium")
        {
            var ladder = game.Podium.LadderRoot;
            run.Until(() => ladder.childCount > 0);
            var (rows, first) = (ladder.childCount, ladder.GetChild(0));
            Host.Execute("send Game/PodiumView ShowPromo");
            // After ShowPromo the old first ladder row is destroyed, which Unity's == null
            // reports, and the ladder again holds as many rows as before.
            run.Until(() => first == null);
            Assert.Equal(rows, ladder.childCount);
        }
    }

    [Fact]
    public void DroppedSocketComesBackResubscribedAndRefreshesTheGame()
    {
        using var run = EnterGame(new ServerOptions { TurnTimeout = TimeSpan.FromSeconds(60) });
        var game = JokerGame.Instance;
        string uid = game.Players[0].UserItem.Uid;
        // Counts the subscription confirmations and update_game messages the client receives.
        int confirmed = 0, updates = 0;
        GameRun.Managers.WsWrapper.MessageReceived += message =>
        {
            confirmed += message.Contains("confirm_subscription") ? 1 : 0;
            updates += message.Contains("\"update_game\"") ? 1 : 0;
        };
        // Blanking a seat name lets the test see the refresh write it back.
        game.Players[2].ScreenNameText.text = "";
        // Aborting the server socket must bring two confirmations, for the game and user channels,
        // at least one update and the restored name.
        Socket(uid).Abort();
        run.Until(() => confirmed == 2 && updates > 0 && game.Players[2].ScreenNameText.text != "");
        Assert.NotNull(Socket(uid).IdentifierFor(GameHub.GameChannel, game.GameId));

        // Connecting again by hand brings the count to four and must leave the user with exactly
        // one socket on the hub, still on the game channel.
        GameRun.Managers.WsWrapper.Connect();
        run.Until(() => confirmed == 4 && Sockets(uid).Length == 1);
        Assert.NotNull(Socket(uid).IdentifierFor(GameHub.GameChannel, game.GameId));
    }

    [Fact]
    public void LeavingUnsubscribesAndTheMenuRefreshesTheProfileWithoutTheSplash()
    {
        using var run = new GameRun(new ServerOptions { TurnTimeout = TimeSpan.FromSeconds(60) });
        run.SignUp("Leo");
        // Enters through the menu buttons rather than EnterGame, using the short game button.
        Host.Execute("send Canvas MainMenuToSelectGame");
        run.Until(() => GameObject.Find("Canvas/SelectGame") != null);
        Host.RunFor(0.5f);
        Host.Execute("send Canvas/SelectGame PrepareNewGameShort");
        run.Until(() => JokerGame.Instance != null && JokerGame.Instance.Players[0].UserItem.Uid != null, 40);
        string uid = JokerGame.Instance.Players[0].UserItem.Uid, gameId = JokerGame.Instance.GameId;
        // A distinctive point total on the server shows whether the menu fetched a fresh profile.
        Store.Instance.FindUser(uid).Points = 1234;
        var socket = Socket(uid);
        var channels = new[] { GameHub.GameChannel, GameHub.UserChannel };
        Assert.All(channels, channel => Assert.NotNull(socket.IdentifierFor(channel, gameId)));

        Host.Execute("send Game ExitToMainMenu");
        run.Until(() => SceneManager.GetActiveScene().name == "main menu");
        var profile = UnityEngine.Object.FindObjectOfType<UserProfileMenu>();
        run.Until(() => profile.Points.text == "1234");
        Assert.Equal("Leo", profile.ScreenNameMini.text);
        // The splash screen must not appear on this return.
        Assert.Null(GameObject.Find("SplashScreen"));
        // Leaving must unsubscribe both channels on the socket captured before leaving.
        run.Until(() => channels.All(channel => socket.IdentifierFor(channel, gameId) == null));
    }
}
