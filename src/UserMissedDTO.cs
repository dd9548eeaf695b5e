/*
 * Reads the game id as a string and the missed and recovered counts as integers from the "message"
 * object.
 */
using SimpleJSON;

public class UserMissedDTO : DTO
{
    public string GameId;
    public int Missed;
    public int Recovered;
    
    public UserMissedDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;

        GameId = node["message"]["gameid"].Value;
        Missed = node["message"]["missed"].AsInt;
        Recovered = node["message"]["recovered"].AsInt;
    }
}
