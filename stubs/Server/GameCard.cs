// Stand-in for the game server's card: a rank and suit with a per-round id, and the joker option it was played with.
using System.Text.Json.Nodes;

namespace StandInServer;

public class GameCard
{
    public string Id;
    public string Rank;
    public string Suit;
    public int Colour;
    public int Option;
    public string OptionSuit = GameCodes.NoSuit;
    public int Seat;
    public int DealIndex;

    public bool IsJoker
    {
        get { return Rank == GameCodes.JokerRank; }
    }

    public int Strength
    {
        get { return IsJoker ? 15 : Array.IndexOf(GameCodes.Ranks, Rank) + 6; }
    }

    public JsonObject ToJson(int status)
    {
        JsonObject card = new JsonObject();
        card["id"] = Id;
        card["status"] = status;
        card["rank"] = Rank;
        card["suit"] = Suit;
        card["colour"] = Colour;
        card["option"] = Option;
        card["option_suit"] = OptionSuit;
        return card;
    }
}
