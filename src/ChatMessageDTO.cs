/*
 * Reads a chat reply that holds either an error at message.error or a payload at message.message.
 * The payload is a Base64 string that is decoded into its own node, which holds receiver, sender,
 * codename and category.
 */
using SimpleJSON;

public class ChatMessageDTO : DTO
{
    public string Error;

    public int Receiver;
    public int Sender;
    public string Codename;
    public string Category;

    public ChatMessageDTO()
    {
    }

    public ChatMessageDTO(JSONNode node)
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
        else
        {
            // This branch runs only when there is no error, so after an error reply the four
            // payload fields keep their defaults.
            JSONNode message = JSONNode.LoadFromBase64(_node["message"]["message"].Value);
            Receiver = message["receiver"].AsInt;
            Sender = message["sender"].AsInt;
            Codename = message["codename"].Value;
            Category = message["category"].Value;
        }
    }
}
