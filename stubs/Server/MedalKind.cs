// Stand-in for the game's server medal catalogue entry.
namespace StandInServer;

public class MedalKind
{
    public string Codename;
    public string Name;
    public int MedalSize = 1;
}
