// Stand-in for the game's server medal owned by a user.
namespace StandInServer;

public class Medal
{
    public string Codename;
    public string Name;
    public int MedalSize = 1;
    public bool Notify = true;
}
