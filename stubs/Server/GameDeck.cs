// Stand-in for the game server's deck: 36 plain cards and two jokers for classic rules, the black sixes left out otherwise.
namespace StandInServer;

public static class GameDeck
{
    public static List<GameCard> Build(int rules, string idPrefix)
    {
        List<GameCard> cards = new List<GameCard>();
        foreach (string suit in GameCodes.Suits)
        {
            foreach (string rank in GameCodes.Ranks)
            {
                bool blackSix = rank == "6" && (suit == "C" || suit == "S");
                if (blackSix && rules != GameCodes.RulesClassic)
                {
                    continue;
                }
                cards.Add(NewCard(rank, suit, 0));
            }
        }
        cards.Add(NewCard(GameCodes.JokerRank, GameCodes.JokerSuit, 0));
        cards.Add(NewCard(GameCodes.JokerRank, GameCodes.JokerSuit, 1));
        for (int i = 0; i < cards.Count; i++)
        {
            cards[i].Id = idPrefix + (i + 1);
        }
        return cards;
    }

    public static void Shuffle(List<GameCard> cards, Random random)
    {
        for (int i = cards.Count - 1; i > 0; i--)
        {
            int j = random.Next(i + 1);
            GameCard swap = cards[i];
            cards[i] = cards[j];
            cards[j] = swap;
        }
    }

    private static GameCard NewCard(string rank, string suit, int colour)
    {
        GameCard card = new GameCard();
        card.Rank = rank;
        card.Suit = suit;
        card.Colour = colour;
        return card;
    }
}
