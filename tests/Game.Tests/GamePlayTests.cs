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
/// The game scene as a user plays it against the stand-in server's bots (J22-J28, J31, J32).
/// </summary>
public class GamePlayTests
{
    /// <summary>
    /// Signs up, prepares a short rating game and subscribes its channels as the menu does, then
    /// loads "game play" once the server starts the game.
    /// </summary>
    internal static GameRun EnterGame(ServerOptions options)
    {
        options.BotDelay = TimeSpan.FromMilliseconds(20);
        var run = new GameRun(options);
        var managers = GameRun.Managers;
        managers.Login.SignUp(LoginType.ep, "Tester", "tester@example.com", "secret12", "RUS");
        run.Until(() => managers.Login.IsSignedIn && managers.WsWrapper.IsConnectionOpen);
        string gameId = null;
        managers.HttpWrapper.PrepareGame(2, true, (ok, dto) => gameId = dto.GameId);
        run.Until(() => gameId != null);
        managers.Preferences.GameId = gameId;
        bool started = false;
        managers.WsWrapper.MessageReceived += message => started |= message.Contains("\"gamestart\"");
        MenuWebInterface.SubscribeGameChannel(gameId);
        MenuWebInterface.SubscribeUserChannel(gameId);
        run.Until(() => started);
        Host.LoadScene("game play");
        run.Until(() => JokerGame.Instance != null && JokerGame.Instance.Players[0].UserItem.Uid != null);
        return run;
    }

    internal static Card[] Hand(JokerGame game)
    {
        return game.Players[0].Hand.GetComponentsInChildren<Card>().Where(c => c.gameObject.activeInHierarchy).ToArray();
    }

    private sealed class Player
    {
        public bool Ordered, Played, Joker, TrumpPicked, LastTrickSeen, SheetSeen;
        public string Screenshot;

        /// <summary>One user action when the game asks for one: an order, a trump, a card, a joker option.</summary>
        public void Act(JokerGame game)
        {
            if (game.OrderPanel.Animator.GetInteger("state") == 2)
            {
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
                var card = Hand(game).OrderByDescending(c => c.Value.Suit == CardSuit.J).FirstOrDefault(c => c.IsValid && !c.IsAnimated);
                if (card != null)
                {
                    Input.mousePosition = card.transform.position;
                    card.gameObject.SendMessage("OnMouseDown");
                    Input.mousePosition = card.transform.position + new Vector3(0, 400, 0);
                    card.gameObject.SendMessage("OnMouseDrag");
                    card.gameObject.SendMessage("OnMouseUp");
                    Played = true;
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
        Assert.Equal(50, pool.ferula.GetAllObjects().Count);
        Assert.Equal("table_green(Clone)", GameObject.Find("Game").GetComponent<GameInitiator>().TablesRoot.GetChild(0).name);
        Assert.Equal("Tester", game.Players[0].UserItem.ScreenName);
        Assert.All(game.Players, p => Assert.False(string.IsNullOrEmpty(p.ScreenNameText.text)));

        var player = new Player();
        bool podium = false;
        run.Until(() =>
        {
            player.Act(game);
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
            if (!player.SheetSeen && game.ScoreListView.ShortSheet.ScoreLineViews[0].Container.activeSelf)
            {
                Host.Execute("send Game/ScoreListView Show");
                Assert.True(game.ScoreListView.GameLock.activeSelf && game.ScoreListView.Animator.GetBool("open"));
                Host.Execute("send Game/ScoreListView SaveToGalery");
                Host.Frame();
                player.Screenshot = Directory.GetFiles(Application.persistentDataPath, "Joker score *.png").SingleOrDefault();
                Assert.True(PopupController.instance.GetPopup(PopupType.SaveScoreListSuccess).IsOpen);
                Host.Execute("send Game/ScoreListView Hide");
                Assert.False(game.ScoreListView.GameLock.activeSelf);
                player.SheetSeen = true;
            }
            podium |= game.Podium.Animation.isPlaying || game.PodiumPromoStart.Animation.isPlaying
                || game.PodiumPromoWin.Animation.isPlaying || game.PodiumPromoLose.Animation.isPlaying;
            return podium;
        }, 400);
        Assert.True(player.Ordered && player.Played && player.LastTrickSeen && player.SheetSeen);
        Assert.NotNull(player.Screenshot);
        Assert.Equal(0x89, File.ReadAllBytes(player.Screenshot)[0]);
        Assert.False(string.IsNullOrEmpty(game.Podium.PlaceLabel.text));
        Console.WriteLine("trump picked: " + player.TrumpPicked + ", joker: " + player.Joker);

        var store = Store.Instance;
        var record = store.FindGame(game.GameId);
        bool won = record.Places[record.SeatOf(game.Players[0].UserItem.Uid)] == 1;
        Host.Execute("send Game/ScoreListView EatScore");
        run.Until(() => true, 1);
        Host.RunUntilReal(() => false, 1);
        Assert.False(PopupController.instance.GetPopup(PopupType.EatGameSuccess).IsOpen);
        StoreTestHooks.PayNextPurchase("eat-token-1");
        Host.Execute("send Game/ScoreListView EatScore");
        run.Until(() => store.Receipts.Contains("eat-token-1"));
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
        using var run = EnterGame(new ServerOptions { TurnTimeout = TimeSpan.FromSeconds(2) });
        var game = JokerGame.Instance;
        run.Until(() => game.UserMissedBlock.GamePlayBlock.activeSelf, 60);
        Assert.True(game.Players[0].OfflineLock.activeSelf && game.UserMissedBlock.Animator.GetBool("is open"));
        Host.Execute("send Game/UserMissedBlock OnClickRecover");
        run.Until(() => !game.UserMissedBlock.GamePlayBlock.activeSelf);
        Assert.False(game.Players[0].OfflineLock.activeSelf);
    }
}
