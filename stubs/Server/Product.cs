// Stand-in for the game's server product: a catalogue entry sold for coins, chips or money.
using System.Text.Json.Nodes;

namespace StandInServer;

public class Product
{
    public string Id;
    public string NameRus;
    public string Codename;
    public string Category;
    public string Type;
    public int Size = 1;
    public double Price;
    public int Currency;
    public int Priority;
    public JsonObject Grant;
}
