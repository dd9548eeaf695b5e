/*
 * Drives the game scene and the score interpreter with server-shaped JSON and checks the state
 * they produce. Frame and UpdateGame build the frames the DTO constructors read, and the scene
 * tests pass those DTOs to JokerGame.Instance after loading "game play" through Host. The score
 * tests need no scene: Row builds ScoreLine objects that go straight into ClassicScoreInterpreter,
 * and the assertions check the sheet it returns.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using SimpleJSON;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules the game scene's jobs rest on, fed with the server's frames.
/// </summary>
public class GameRulesTests
{
    /// <summary>
    /// Runs 0.1 seconds of frames after loading so the scene's objects have started before
    /// JokerGame.Instance is read.
    /// </summary>
    private static JokerGame LoadScene(GameRun run)
    {
        Host.LoadScene("game play");
        Host.RunFor(0.1f);
        return JokerGame.Instance;
    }

    private static JSONNode Frame(string message)
    {
        // Every single quote becomes a double quote, so test messages can be written without
        // escaping, and as a result no value in them may hold an apostrophe. The message is nested
        // under a "message" key.
        return JSON.Parse("{\"message\":" + message.Replace('\'', '"') + "}");
    }

    /// <summary>
    /// Builds an update_game message for four users at positions 1 to 4, with the own seat taken
    /// from position. Seat 3 has an order of 0, trump is S with trump rank 7 and the table is
    /// empty. The state and cards texts are spliced in raw, so an empty cards string gives an empty
    /// hand.
    /// </summary>
    private static string UpdateGame(int position, int phase, string state, string cards)
    {
        // Example: p = 2 gives uid 'u2', screen_name 'P2' and position 2.
        string users = string.Join(",", Enumerable.Range(1, 4).Select(p =>
            "{'uid':'u" + p + "','screen_name':'P" + p + "','league':'newbie','division':5,'position':" + p + ",'state':1,'photo':''}"));
        return "{'type':'update_game','gameid':'g1','gamestate':" + state + ",'position':" + position + ",'gametype':1,'gameleader':1,"
            + "'gamephase':" + phase + ",'userlist':[" + users + "],'orders':{'3':0},'won':[],'wait_for':4,'orders_available':[0,1],"
            + "'trump':'S','trumprank':'7','table':[],'tricks_available':[],'cards':[" + cards + "]}";
    }

    [Fact]
    public void UpdateGameRotatesSeatsSortsTheHandAndSetsDestinationsAndPhaseLength()
    {
        using var run = new GameRun();
        var game = LoadScene(run);
        game.UpdateGame(new UpdateGameDTO(Frame(UpdateGame(3, 3, "3",
            "{'id':'a','status':3,'rank':'K','suit':'H'},{'id':'b','status':3,'rank':'5','suit':'J','colour':1},"
            + "{'id':'c','status':3,'rank':'6','suit':'S'},{'id':'d','status':3,'rank':'A','suit':'D'}"))));
        Host.RunFor(1f);

        // With own position 3 the players list starts at the own seat and wraps around: 3, 4, 1,
        // 2.
        Assert.Equal(new[] { 3, 4, 1, 2 }, game.Players.Select(p => p.UserItem.Position));
        // Read left to right, the hand is expected to show the joker first, then the trump suit S,
        // then H and D. The joker's code is rank_15 with its colour.
        Assert.Equal(new[] { "rank_15 suit_J colour_1", "rank_6 suit_S", "rank_K suit_H", "rank_A suit_D" },
            GamePlayTests.Hand(game).OrderBy(c => c.transform.localPosition.x).Select(c => c.Value.GetCode()));
        // Receiver 0 is the all-players entry, whose label is checked next. It is followed by the
        // other seats 1, 2 and 4, and the own seat 3 is left out.
        Assert.Equal(new[] { 0, 1, 2, 4 }, game.ChatView.Destinations.RadioItems.Select(r => r.Receiver));
        Assert.Equal("всем", game.ChatView.Destinations.RadioItems[0].NameTextMesh.text);
        Assert.Equal("-", game.Players[0].Trick.OrderedValue.text);

        // Maps each phase to its expected length text. These samples show the length rising to 9,
        // reading 8 at phase 13 and 1 at phase 20, and 9 again at phase 24.
        var lengths = new Dictionary<int, string> { { 1, "1" }, { 8, "8" }, { 9, "9" }, { 13, "8" }, { 20, "1" }, { 24, "9" } };
        foreach (var phase in lengths)
        {
            // Each frame has own position 1, state 2 and no cards, so only the phase changes
            // between checks.
            game.UpdateGame(new UpdateGameDTO(Frame(UpdateGame(1, phase.Key, "2", ""))));
            Assert.Equal(phase.Value, game.DistributionPanel.DistributionLengthValue.text);
        }
    }

    [Fact]
    public void JokerPanelDependsOnTheTableAndMissedSeatsLockOnlyTheirOwnView()
    {
        using var run = new GameRun();
        var game = LoadScene(run);
        game.UpdateGame(new UpdateGameDTO(Frame(UpdateGame(1, 3, "3", ""))));
        var joker = new CardValue("j", 1, "5", "J", 0, 0, "0");
        // The frame's table is empty, and with an empty table the joker opens the first option
        // panel, not the other one.
        game.OpenJokerOptionPanel(joker);
        Assert.True(game.SelectJokerOptionPanelFirst.Animator.GetBool("open"));
        Assert.False(game.SelectJokerOptionPanel.Animator.GetBool("open"));

        // Own position is 1, so seat 3 is Players[2]. Its lock turns on, but the play block stays
        // off because seat 3 is not the own seat.
        game.UserMissed(new UserMissedDTO(Frame("{'type':'user_missed','gameid':'g1','missed':3}")));
        Assert.True(game.Players[2].OfflineLock.activeSelf);
        Assert.False(game.UserMissedBlock.GamePlayBlock.activeSelf);
        // When the own seat 1 misses, both the play block and Players[0]'s lock turn on.
        game.UserMissed(new UserMissedDTO(Frame("{'type':'user_missed','gameid':'g1','missed':1}")));
        Assert.True(game.UserMissedBlock.GamePlayBlock.activeSelf && game.Players[0].OfflineLock.activeSelf);
        // Recovering seat 1 clears only its own lock and the block, and seat 3 stays locked.
        game.UserRecovered(new UserMissedDTO(Frame("{'type':'user_recovered','gameid':'g1','recovered':1}")));
        Assert.False(game.UserMissedBlock.GamePlayBlock.activeSelf || game.Players[0].OfflineLock.activeSelf);
        Assert.True(game.Players[2].OfflineLock.activeSelf);
    }

    [Fact]
    public void ChatPayloadIsReadBackFromBase64OrAsAnError()
    {
        var payload = JSON.Parse("{}");
        payload["sender"] = "2";
        payload["receiver"] = "4";
        payload["codename"] = "gift_rose";
        payload["category"] = "podarki";
        // SaveToBase64 encodes the payload with SimpleJSON, so the message field holds base64
        // text. The DTO decodes it and reads the string "2" and "4" back as ints.
        var chat = new ChatMessageDTO(Frame("{'type':'chat','message':'" + payload.SaveToBase64() + "'}"));
        Assert.Equal((2, 4, "gift_rose", "podarki"), (chat.Sender, chat.Receiver, chat.Codename, chat.Category));
        Assert.Null(chat.Error);
        // A frame with an error key and no message exposes the error text.
        Assert.Equal("Not enough cash", new ChatMessageDTO(Frame("{'type':'chat','error':'Not enough cash'}")).Error);
    }

    /// <summary>
    /// Takes twelve numbers, three per seat in seat order: score, ordered, taken. Keys 1 to 4 get
    /// the scores, 5 to 8 the orders and 9 to 12 the tricks taken, all as strings. For example,
    /// Row(100,1,1, 10,0,1, ...) sets "1"=100, "5"=1, "9"=1, "2"=10, "6"=0 and "10"=1. Fewer than
    /// twelve arguments throw.
    /// </summary>
    private static ScoreLine Row(params int[] scoreOrderedTaken)
    {
        var row = JSON.Parse("{}");
        for (int seat = 1; seat <= 4; seat++)
        {
            row[seat.ToString()] = scoreOrderedTaken[(seat - 1) * 3].ToString();
            row[(seat + 4).ToString()] = scoreOrderedTaken[(seat - 1) * 3 + 1].ToString();
            row[(seat + 8).ToString()] = scoreOrderedTaken[(seat - 1) * 3 + 2].ToString();
        }
        return new ScoreLine(row);
    }

    [Fact]
    public void ShortSheetSumsPoolsAndGivesThePremiumToWhoMetEveryOrder()
    {
        var interpreter = new ClassicScoreInterpreter(new[] { 3, 7 });
        // In this row seat 1 orders 1 and takes 1, and seat 3 orders 0 and takes 0, so both meet
        // their order. Seat 2 orders 0 but takes 1, and seat 4 orders 2 but takes 1, so neither
        // does.
        var met = Row(100, 1, 1, 10, 0, 1, 50, 0, 0, 10, 2, 1);
        var lines = interpreter.InterpreteScore(new List<ScoreLine> { met, met, met, met });

        // Four rows fill one pool, and a fifth line of type SupportingScore is added as the sum.
        Assert.Equal(5, lines.Count);
        var sum = lines[4];
        Assert.Equal(ScoreLineType.SupportingScore, sum.Type);
        Assert.True(sum.ScorePoints[1].TakenSuccess && sum.ScorePoints[3].TakenSuccess);
        Assert.False(sum.ScorePoints[2].TakenSuccess || sum.ScorePoints[4].TakenSuccess);
        // Seat 1 sums to 500, which is 4 × 100 plus 100, with a premium marked on one of the first
        // three lines. Seat 3 sums to 200 (4 × 50) and seat 2 to 40 (4 × 10).
        Assert.Equal(500, sum.ScorePoints[1].Score);
        Assert.Contains(lines.Take(3), l => l.ScorePoints[1].Premium);
        Assert.Equal(200, sum.ScorePoints[3].Score);
        Assert.Equal(40, sum.ScorePoints[2].Score);

        // Two rows still give five lines. The two unfilled pool lines come back Empty, and seat
        // 1's sum is 200, exactly 2 × 100.
        var partial = interpreter.InterpreteScore(new List<ScoreLine> { met, met });
        Assert.Equal(5, partial.Count);
        Assert.True(partial[2].Empty && partial[3].Empty);
        Assert.Equal(200, partial[4].ScorePoints[1].Score);

        // Eight rows give 11 lines, and the last one is a TotalScore line.
        var second = interpreter.InterpreteScore(Enumerable.Repeat(met, 8).ToList());
        Assert.Equal(11, second.Count);
        Assert.Equal(ScoreLineType.TotalScore, second[10].Type);
    }

    [Fact]
    public void SixZerosStrikeTheHighestScoreBeforeEachThirdZero()
    {
        // Seat 1 scores 150, then three zeros, then 300, then three more zeros. The other seats
        // score 50 on every line.
        var scores = new[] { 150, 0, 0, 0, 300, 0, 0, 0 };
        var sheet = new ClassicScoreInterpreter(new[] { 7 }).InterpreteScore(scores.Select(s => Row(s, 1, 1, 50, 1, 1, 50, 1, 1, 50, 1, 1)).ToList());

        // The only positive lines debited are 0 and 4, each the score just before one run of three
        // zeros.
        Assert.Equal(new[] { 0, 4 }, Enumerable.Range(0, 8).Where(i => sheet[i].ScorePoints[1].Debited && scores[i] > 0));
        Assert.All(Enumerable.Range(0, 8).Where(i => scores[i] == 0), i => Assert.True(sheet[i].ScorePoints[1].HishtUsed));
    }

    [Fact]
    public void CardsSurviveAStaleTakeAwayAnUnknownFaceAndAHandFilledBeforeItStarts()
    {
        using var run = new GameRun();
        var game = LoadScene(run);
        Card Pooled(string rank, string suit, int colour = 0)
        {
            var card = PoolManager.GetObject("Card").GetComponent<Card>();
            card.SetDefaultState();
            card.SetValue(new CardValue(rank + suit, 1, rank, suit, colour, 0, "0"));
            return card;
        }

        // A take-away starts and then a new card is dealt at once. After 2 seconds the new card
        // must still be active and parented to DistributionOnAce, so the earlier take-away must
        // not catch it.
        game.DistributionOnAce.ReceiveFirstCard(Pooled("6", "H"), Anchor.Bot);
        game.DistributionOnAce.TakeCardsAway(1f, 0.68f);
        var dealt = Pooled("7", "S");
        game.DistributionOnAce.ReceiveFirstCard(dealt, Anchor.Bot);
        Host.RunFor(2f);
        Assert.True(dealt.gameObject.activeSelf);
        Assert.Equal(game.DistributionOnAce.transform, dealt.transform.parent);

        // No sprite is expected for this joker face with colour 2 once it is opened, and opening
        // it must not throw.
        var unknown = Pooled("5", "J", 2);
        unknown.IsOpened = true;
        Assert.Null(unknown.spriteRenderer.sprite);

        var hand = new GameObject("Hand").AddComponent<PlayerHand>();
        hand.CardsContainer = new GameObject("Cards").transform;
        hand.CardsCenter = hand.transform;
        // The hand gets its cards before it has run a single frame, and it must still count the
        // one card afterwards.
        hand.SetCards(new List<CardValue> { new CardValue("a", 3, "K", "H", 0, 0, "0") }, CardSuit.S);
        Host.RunFor(0.1f);
        Assert.Equal(1, hand.CardsCount);
    }
}
