// Stand-in for the game server's round: one deal of the phase's length, its orders, tricks and trump.
namespace StandInServer;

public class GameRound
{
    public const int SplitFirstPart = 12;

    public int Phase;
    public int Length;
    public int Dealer;
    public bool Split;
    public bool TrumpChosen;
    public string Trump = GameCodes.NoSuit;
    public GameCard TrumpCard;
    public List<GameCard>[] Hands = new List<GameCard>[5];
    public int?[] Orders = new int?[5];
    public List<GameCard> Table = new List<GameCard>();
    public List<GameCard> LastTrick = new List<GameCard>();
    public List<int> Won = new List<int>();
    public int WaitFor;
    public bool[] DrawAsked = new bool[5];
    public bool[] DrawDone = new bool[5];
    public DateTime PickAskedAt;

    public static GameRound Deal(int rules, int phase, int dealer, Random random, string idPrefix)
    {
        GameRound round = new GameRound();
        round.Phase = phase;
        round.Length = GameCodes.PhaseLength(phase);
        round.Dealer = dealer;
        List<GameCard> deck = GameDeck.Build(rules, idPrefix);
        GameDeck.Shuffle(deck, random);
        for (int seat = 1; seat <= 4; seat++)
        {
            round.Hands[seat] = new List<GameCard>();
        }
        int seatToDeal = dealer;
        int dealt = 4 * round.Length;
        for (int i = 0; i < dealt; i++)
        {
            seatToDeal = GameCodes.NextSeat(seatToDeal);
            GameCard card = deck[i];
            card.Seat = seatToDeal;
            card.DealIndex = i;
            round.Hands[seatToDeal].Add(card);
        }
        if (dealt < deck.Count)
        {
            round.TrumpCard = deck[dealt];
            round.Trump = round.TrumpCard.IsJoker ? GameCodes.JokerSuit : round.TrumpCard.Suit;
            round.TrumpChosen = true;
        }
        else
        {
            round.Split = true;
        }
        return round;
    }

    public int TrumpPicker
    {
        get { return GameCodes.NextSeat(Dealer); }
    }

    public bool AwaitingTrump
    {
        get { return Split && !TrumpChosen; }
    }

    public IEnumerable<GameCard> VisibleHandCards()
    {
        IEnumerable<GameCard> cards = Enumerable.Range(1, 4).SelectMany(seat => Hands[seat]);
        if (AwaitingTrump)
        {
            cards = cards.Where(c => c.DealIndex < SplitFirstPart);
        }
        return cards.OrderBy(c => c.DealIndex);
    }

    public List<int> OrdersAvailable(int seat)
    {
        List<int> available = Enumerable.Range(0, Length + 1).ToList();
        int others = 0;
        int given = 0;
        for (int s = 1; s <= 4; s++)
        {
            if (s != seat && Orders[s].HasValue)
            {
                others += Orders[s].Value;
                given++;
            }
        }
        if (given == 3)
        {
            available.Remove(Length - others);
        }
        return available;
    }

    public bool AllOrdered
    {
        get { return Enumerable.Range(1, 4).All(s => Orders[s].HasValue); }
    }

    public List<GameCard> Playable(int seat)
    {
        return GameTrick.Playable(Hands[seat], Table, Trump);
    }

    public bool HandsEmpty
    {
        get { return Enumerable.Range(1, 4).All(s => Hands[s].Count == 0); }
    }

    public int[] OrdersBySeat()
    {
        int[] orders = new int[4];
        for (int seat = 1; seat <= 4; seat++)
        {
            orders[seat - 1] = Orders[seat] ?? 0;
        }
        return orders;
    }

    public int[] TakenBySeat()
    {
        int[] taken = new int[4];
        foreach (int seat in Won)
        {
            taken[seat - 1]++;
        }
        return taken;
    }
}
