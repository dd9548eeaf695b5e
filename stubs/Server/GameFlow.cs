// Stand-in for the game server's game loop: leader draw, deals, orders, tricks, results and the end, for players, bots and missed seats.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class GameFlow
{
    private static ServerOptions Options
    {
        get { return Store.Instance.Options; }
    }

    private static TimeSpan DealTimeout
    {
        get { return Options.TurnTimeout + Options.TurnTimeout; }
    }

    private static TimeSpan SplitPause
    {
        get { return Options.BotDelay * 10; }
    }

    private static TimeSpan RoundPause
    {
        get { return Options.BotDelay * 5; }
    }

    public static bool IsRunning(Game game)
    {
        return game.State > GameCodes.StateWaiting && game.State < GameCodes.StateGameDone && game.Round != null;
    }

    public static void Start(Game game, DateTime now)
    {
        game.PhaseList = GameCodes.Phases(game.Short);
        game.PhaseIndex = 0;
        game.Phase = game.PhaseList[0];
        game.Missed = new bool[5];
        game.Table.Clear();
        DrawLeader(game);
        game.Round = NewRound(game);
        game.State = GameCodes.StateDistributionOnAce;
        Touch(game, now);
    }

    public static void UpdateGame(Game game, int seat, Action<JsonObject> reply)
    {
        reply(GameFrames.UpdateGame(game, seat, "update_game"));
        if (game.State == GameCodes.StateDistributionOnAce && game.LeaderDrawFirst != null)
        {
            reply(GameFrames.DrawLeader(game));
        }
    }

    public static void DrawGame(Game game, int seat, Action<JsonObject> reply, DateTime now)
    {
        if (!IsRunning(game) || seat == 0)
        {
            return;
        }
        if (game.State == GameCodes.StateDistributionOnAce)
        {
            game.State = GameCodes.StateDistribution;
            Touch(game, now);
        }
        if (game.State != GameCodes.StateDistribution)
        {
            reply(GameFrames.UpdateGame(game, seat, "update_game"));
            return;
        }
        GameRound round = game.Round;
        if (!round.DrawAsked[seat] && round.AwaitingTrump && seat == round.TrumpPicker)
        {
            round.PickAskedAt = now;
        }
        round.DrawAsked[seat] = true;
        reply(GameFrames.UpdateGame(game, seat, "deal"));
    }

    public static void DrawDone(Game game, int seat, DateTime now)
    {
        if (game.State != GameCodes.StateDistribution || seat == 0 || game.Round.AwaitingTrump)
        {
            return;
        }
        game.Round.DrawDone[seat] = true;
        if (Enumerable.Range(1, 4).All(s => game.Round.DrawDone[s] || game.PlayedFor(s)))
        {
            StartOrders(game, now);
        }
    }

    public static void SetTrump(Game game, int seat, string trump, DateTime now)
    {
        GameRound round = game.Round;
        if (game.State != GameCodes.StateDistribution || !round.AwaitingTrump || seat != round.TrumpPicker)
        {
            return;
        }
        if (!GameCodes.IsSuit(trump))
        {
            trump = GameCodes.JokerSuit;
        }
        ChooseTrump(game, trump, now);
    }

    public static void SetOrder(Game game, int seat, int order, DateTime now)
    {
        GameRound round = game.Round;
        if (game.State != GameCodes.StateOrder || seat != round.WaitFor || !round.OrdersAvailable(seat).Contains(order))
        {
            return;
        }
        PlaceOrder(game, order, now);
    }

    public static void UpdateWaitFor(Game game, int seat, Action<JsonObject> reply)
    {
        if (game.State == GameCodes.StateHit && seat != 0 && game.Round.WaitFor == seat)
        {
            reply(GameFrames.UpdateWaitFor(game, seat));
        }
    }

    public static void SetTrick(Game game, int seat, string cardId, int option, string optionSuit, DateTime now)
    {
        GameRound round = game.Round;
        if (game.State != GameCodes.StateHit || seat != round.WaitFor)
        {
            return;
        }
        GameCard card = round.Playable(seat).FirstOrDefault(c => c.Id == cardId);
        if (card == null)
        {
            return;
        }
        if (card.IsJoker)
        {
            card.Option = option;
            card.OptionSuit = GameCodes.IsSuit(optionSuit) ? optionSuit : GameCodes.NoSuit;
        }
        Play(game, card, now);
    }

    public static int Recover(Game game, int seat)
    {
        if (seat == 0 || game.State == GameCodes.StateWaiting)
        {
            return 0;
        }
        if (game.Missed[seat])
        {
            game.Missed[seat] = false;
            GameHub.ToGame(game.Id, GameFrames.UserRecovered(game, seat));
        }
        return 1;
    }

    public static void Tick(Game game, DateTime now)
    {
        if (!IsRunning(game))
        {
            return;
        }
        switch (game.State)
        {
            case GameCodes.StateDistributionOnAce:
            case GameCodes.StateDistribution:
                TickDeal(game, now);
                break;
            case GameCodes.StateOrder:
            case GameCodes.StateHit:
                TickTurn(game, now);
                break;
            case GameCodes.StateResults:
                if (now >= game.ResumeAt)
                {
                    NextRound(game, now);
                }
                break;
        }
    }

    private static void TickDeal(Game game, DateTime now)
    {
        GameRound round = game.Round;
        bool timedOut = now >= game.WaitSince + DealTimeout;
        if (round.AwaitingTrump)
        {
            int picker = round.TrumpPicker;
            if (game.PlayedFor(picker))
            {
                bool everyoneSaw = Enumerable.Range(1, 4).All(s => round.DrawAsked[s] || game.PlayedFor(s));
                if ((everyoneSaw && now >= game.LastEventAt + SplitPause) || timedOut)
                {
                    ChooseTrump(game, GameBot.Trump(round, picker), now);
                }
            }
            else if ((round.DrawAsked[picker] && now >= round.PickAskedAt + Options.TurnTimeout + SplitPause) || timedOut)
            {
                Miss(game, picker);
                ChooseTrump(game, GameBot.Trump(round, picker), now);
            }
            return;
        }
        bool allDone = Enumerable.Range(1, 4).All(s => round.DrawDone[s] || game.PlayedFor(s));
        if (timedOut || (allDone && now >= game.LastEventAt + Options.BotDelay))
        {
            StartOrders(game, now);
        }
    }

    private static void TickTurn(Game game, DateTime now)
    {
        int seat = game.Round.WaitFor;
        if (game.PlayedFor(seat))
        {
            if (now >= game.LastEventAt + Options.BotDelay)
            {
                ActFor(game, seat, now);
            }
        }
        else if (now >= game.WaitSince + Options.TurnTimeout)
        {
            Miss(game, seat);
            ActFor(game, seat, now);
        }
    }

    private static void ActFor(Game game, int seat, DateTime now)
    {
        if (game.State == GameCodes.StateOrder)
        {
            PlaceOrder(game, GameBot.Order(game.Round, seat), now);
        }
        else
        {
            Play(game, GameBot.Card(game.Round, seat), now);
        }
    }

    private static void Miss(Game game, int seat)
    {
        if (game.Missed[seat])
        {
            return;
        }
        game.Missed[seat] = true;
        GameHub.ToGame(game.Id, GameFrames.UserMissed(game, seat));
    }

    private static void DrawLeader(Game game)
    {
        List<GameCard> deck = GameDeck.Build(game.Rules, "a");
        GameDeck.Shuffle(deck, game.Random);
        int first = deck.FindIndex(c => c.Rank != "A");
        game.LeaderDrawFirst = deck[first];
        deck.RemoveAt(first);
        int seat = game.Random.Next(1, 5);
        game.LeaderDraw = new List<GameCard>();
        foreach (GameCard card in deck)
        {
            seat = GameCodes.NextSeat(seat);
            card.Seat = seat;
            game.LeaderDraw.Add(card);
            if (card.Rank == "A")
            {
                game.Leader = seat;
                break;
            }
        }
    }

    private static GameRound NewRound(Game game)
    {
        int dealer = GameCodes.Dealer(game.Leader, game.Phase);
        return GameRound.Deal(game.Rules, game.Phase, dealer, game.Random, "p" + game.Phase + "c");
    }

    private static void ChooseTrump(Game game, string trump, DateTime now)
    {
        GameRound round = game.Round;
        round.Trump = trump;
        round.TrumpChosen = true;
        round.DrawAsked = new bool[5];
        Touch(game, now);
        GameHub.ToGame(game.Id, GameFrames.GameDeal(game));
    }

    private static void StartOrders(Game game, DateTime now)
    {
        game.State = GameCodes.StateOrder;
        game.Round.WaitFor = GameCodes.NextSeat(game.Round.Dealer);
        Touch(game, now);
        GameHub.ToGame(game.Id, GameFrames.WaitFor(game));
    }

    private static void PlaceOrder(Game game, int order, DateTime now)
    {
        GameRound round = game.Round;
        round.Orders[round.WaitFor] = order;
        if (round.AllOrdered)
        {
            game.State = GameCodes.StateHit;
            round.WaitFor = GameCodes.NextSeat(round.Dealer);
        }
        else
        {
            round.WaitFor = GameCodes.NextSeat(round.WaitFor);
        }
        Touch(game, now);
        GameHub.ToGame(game.Id, GameFrames.WaitFor(game));
    }

    private static void Play(Game game, GameCard card, DateTime now)
    {
        GameRound round = game.Round;
        if (!card.IsJoker)
        {
            card.Option = GameCodes.OptionNoRule;
            card.OptionSuit = GameCodes.NoSuit;
        }
        round.Hands[card.Seat].Remove(card);
        round.Table.Add(card);
        Touch(game, now);
        if (round.Table.Count < 4)
        {
            round.WaitFor = GameCodes.NextSeat(card.Seat);
            GameHub.ToGame(game.Id, GameFrames.WaitFor(game));
            return;
        }
        int winner = round.Table[GameTrick.WinnerIndex(round.Table, round.Trump)].Seat;
        round.Won.Add(winner);
        round.LastTrick = round.Table;
        round.Table = new List<GameCard>();
        round.WaitFor = winner;
        if (round.HandsEmpty)
        {
            EndRound(game, now);
            return;
        }
        GameHub.ToGame(game.Id, GameFrames.WaitFor(game));
    }

    private static void EndRound(Game game, DateTime now)
    {
        GameRound round = game.Round;
        game.Table.Add(Settlement.ScoreRow(round.OrdersBySeat(), round.TakenBySeat()));
        game.State = GameCodes.StateResults;
        GameHub.ToGame(game.Id, GameFrames.Results(game));
        if (game.PhaseIndex + 1 < game.PhaseList.Length)
        {
            game.ResumeAt = now + RoundPause;
            return;
        }
        Settlement.Finish(game);
        game.State = GameCodes.StateGameDone;
        GameHub.ToGame(game.Id, GameFrames.GameDone(game));
    }

    private static void NextRound(Game game, DateTime now)
    {
        game.PhaseIndex++;
        game.Phase = game.PhaseList[game.PhaseIndex];
        game.Round = NewRound(game);
        game.State = GameCodes.StateDistribution;
        Touch(game, now);
        GameHub.ToGame(game.Id, GameFrames.GameDeal(game));
    }

    private static void Touch(Game game, DateTime now)
    {
        game.WaitSince = now;
        game.LastEventAt = now;
    }
}
