// Stand-in for the game server's wire codes: game states, rules, joker options, card statuses and phase lengths.
namespace StandInServer;

public static class GameCodes
{
    public const int StateWaiting = 0;
    public const int StateDistributionOnAce = 1;
    public const int StateDistribution = 2;
    public const int StateOrder = 3;
    public const int StateHit = 4;
    public const int StateResults = 5;
    public const int StateGameDone = 6;

    public const int RulesClassic = 1;
    public const int RulesYard = 2;
    public const int RulesNegative = 3;

    public const int PrivacyRating = 1;
    public const int PrivacyRoom = 2;

    public const int OptionNoRule = 0;
    public const int OptionPlay = 1;
    public const int OptionPutUnder = 2;
    public const int OptionTake = 3;
    public const int OptionTakeMax = 4;

    public const int StatusDeck = 0;
    public const int StatusTableBase = 4;
    public const int StatusLastTrickBase = 8;
    public const int StatusTrump = 13;
    public const int StatusFirstOnAce = 14;

    public const string JokerRank = "5";
    public const string JokerSuit = "J";
    public const string NoSuit = "0";

    public static readonly string[] Suits = { "C", "D", "H", "S" };
    public static readonly string[] Ranks = { "6", "7", "8", "9", "10", "J", "Q", "K", "A" };

    public static readonly int[] PhaseLengths = { 1, 2, 3, 4, 5, 6, 7, 8, 9, 9, 9, 9, 8, 7, 6, 5, 4, 3, 2, 1, 9, 9, 9, 9 };
    public static readonly int[] ShortPhases = { 9, 10, 11, 12, 21, 22, 23, 24 };

    public static int PhaseLength(int phase)
    {
        return PhaseLengths[phase - 1];
    }

    public static int[] Phases(bool shortGame)
    {
        if (shortGame)
        {
            return (int[])ShortPhases.Clone();
        }
        return Enumerable.Range(1, PhaseLengths.Length).ToArray();
    }

    public static int NextSeat(int seat)
    {
        return seat % 4 + 1;
    }

    public static int Dealer(int leader, int phase)
    {
        return (leader + phase - 2) % 4 + 1;
    }

    public static bool IsSuit(string suit)
    {
        return Array.IndexOf(Suits, suit) >= 0;
    }
}
