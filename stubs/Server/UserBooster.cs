// Stand-in for the game's server user booster: one owned booster, its slot and its end date.
namespace StandInServer;

public class UserBooster
{
    public string Id;
    public string UserId;
    public string BoosterId;
    public int Size;
    public int Active;
    public DateTime? EndDate;
}
