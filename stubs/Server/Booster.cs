// Stand-in for the game's server booster kind: what a bought booster protects and for how long.
namespace StandInServer;

public class Booster
{
    public string Id;
    public string Codename;
    public int Limit;
    public int Time;
    public int Size;
    public int Protect;
}
