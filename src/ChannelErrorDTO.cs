/*
 * Reads a channel error reply. Error takes the text at message.error and stays null when that key
 * is absent.
 */
using SimpleJSON;

public class ChannelErrorDTO : DTO
{
    public string Error;

    public ChannelErrorDTO()
    {
    }

    public ChannelErrorDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;

        Error = null;
        if (_node["message"]["error"] != null)
        {
            Error = _node["message"]["error"].Value;
        }
    }
}
