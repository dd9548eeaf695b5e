// Stand-in for the game's server room: a named table with a bid, rules, password and its players.
namespace StandInServer;

public class Room
{
    public string Id;
    public string Name;
    public string Password;
    public int Bid;
    public int Rules = 1;
    public bool Short;
    public string MasterId;
    public string GameId;
    public bool Started;
    public List<RoomPlayer> Players = new List<RoomPlayer>();

    public RoomPlayer Find(string userId)
    {
        return Players.FirstOrDefault(p => p.UserId == userId);
    }
}
