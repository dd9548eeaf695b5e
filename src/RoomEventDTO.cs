/*
 * Copies the event type and player from the "message" object as plain strings, with no validation.
 */
using SimpleJSON;

public class RoomEventDTO : DTO
{
    public string Type;
    public string Player;

    public RoomEventDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;
        Type = _node["message"]["type"].Value;
        Player = _node["message"]["player"].Value;
    }
}
