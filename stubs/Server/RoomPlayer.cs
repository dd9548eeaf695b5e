// Stand-in for the game's server room seat: who sits in a room and whether they are ready.
namespace StandInServer;

public class RoomPlayer
{
    public string UserId;
    public bool Ready;
}
