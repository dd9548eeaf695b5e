// Stand-in for the game server's trick rules: which cards may follow, and who takes a trick (joker over all, then trump, then the led suit).
namespace StandInServer;

public static class GameTrick
{
    private const int KindPlain = 0;
    private const int KindHigh = 1;
    private const int KindLow = 2;

    public static string LedSuit(IReadOnlyList<GameCard> table)
    {
        if (table.Count == 0)
        {
            return null;
        }
        GameCard lead = table[0];
        if (!lead.IsJoker)
        {
            return lead.Suit;
        }
        bool asks = lead.Option == GameCodes.OptionTake || lead.Option == GameCodes.OptionTakeMax;
        return asks && GameCodes.IsSuit(lead.OptionSuit) ? lead.OptionSuit : null;
    }

    public static List<GameCard> Playable(IReadOnlyList<GameCard> hand, IReadOnlyList<GameCard> table, string trump)
    {
        string led = LedSuit(table);
        if (led == null)
        {
            return hand.ToList();
        }
        List<GameCard> jokers = hand.Where(c => c.IsJoker).ToList();
        List<GameCard> following = hand.Where(c => !c.IsJoker && c.Suit == led).ToList();
        if (following.Count > 0)
        {
            return hand.Where(c => c.IsJoker || c.Suit == led).ToList();
        }
        List<GameCard> trumps = hand.Where(c => !c.IsJoker && c.Suit == trump).ToList();
        if (trumps.Count > 0)
        {
            return hand.Where(c => c.IsJoker || c.Suit == trump).ToList();
        }
        return hand.ToList();
    }

    public static int WinnerIndex(IReadOnlyList<GameCard> table, string trump)
    {
        int best = 0;
        for (int i = 1; i < table.Count; i++)
        {
            if (Beats(table[i], i, table[best], best, trump))
            {
                best = i;
            }
        }
        return best;
    }

    private static bool Beats(GameCard next, int nextIndex, GameCard best, int bestIndex, string trump)
    {
        int nextKind = Kind(next, nextIndex);
        int bestKind = Kind(best, bestIndex);
        if (nextKind == KindHigh)
        {
            return true;
        }
        if (nextKind == KindLow)
        {
            return false;
        }
        if (bestKind == KindHigh)
        {
            return false;
        }
        if (bestKind == KindLow)
        {
            return true;
        }
        string bestSuit = best.IsJoker ? best.OptionSuit : best.Suit;
        if (next.Suit == bestSuit)
        {
            return next.Strength > EffectiveStrength(best);
        }
        return next.Suit == trump;
    }

    private static int Kind(GameCard card, int index)
    {
        if (!card.IsJoker)
        {
            return KindPlain;
        }
        if (card.Option == GameCodes.OptionPutUnder)
        {
            return KindLow;
        }
        bool asks = card.Option == GameCodes.OptionTake || card.Option == GameCodes.OptionTakeMax;
        if (index == 0 && asks && GameCodes.IsSuit(card.OptionSuit))
        {
            return KindPlain;
        }
        return KindHigh;
    }

    private static int EffectiveStrength(GameCard card)
    {
        if (!card.IsJoker)
        {
            return card.Strength;
        }
        return card.Option == GameCodes.OptionTakeMax ? 16 : 4;
    }
}
