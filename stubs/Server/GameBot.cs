// Stand-in for the game server's bot: orders the first order it may (0 when allowed), plays the first card it may, picks the suit it holds first.
namespace StandInServer;

public static class GameBot
{
    public static int Order(GameRound round, int seat)
    {
        return round.OrdersAvailable(seat)[0];
    }

    public static GameCard Card(GameRound round, int seat)
    {
        GameCard card = round.Playable(seat)[0];
        if (card.IsJoker)
        {
            if (round.Table.Count == 0)
            {
                card.Option = GameCodes.OptionTakeMax;
                card.OptionSuit = FirstSuit(round.Hands[seat], "H");
            }
            else
            {
                card.Option = GameCodes.OptionPlay;
                card.OptionSuit = GameCodes.NoSuit;
            }
        }
        return card;
    }

    public static string Trump(GameRound round, int seat)
    {
        List<GameCard> firstPart = round.Hands[seat].Where(c => c.DealIndex < GameRound.SplitFirstPart).ToList();
        return FirstSuit(firstPart, GameCodes.JokerSuit);
    }

    private static string FirstSuit(IEnumerable<GameCard> cards, string fallback)
    {
        GameCard plain = cards.FirstOrDefault(c => !c.IsJoker);
        return plain == null ? fallback : plain.Suit;
    }
}
