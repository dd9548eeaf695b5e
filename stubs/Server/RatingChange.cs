// Stand-in for the game's server rating log row: one source of a user's points change in a game.
namespace StandInServer;

public class RatingChange
{
    public string UserId;
    public string Source;
    public string SourceX;
    public double Change;
}
