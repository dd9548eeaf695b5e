/*
 * Builds one GameInfo for each element of the top-level JSON array and keeps the array order. The
 * input can be raw response text or a parsed node, and an empty array gives zero entries.
 */
using SimpleJSON;

public class CurrentGamesDTO : DTO
{
    public GameInfo[] GameInfos;

    public CurrentGamesDTO(string responce)
    {
        JSONNode node = JSONNode.Parse(responce);
        Parse(node);
    }

    public CurrentGamesDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;
        int len = _node.Count;
        GameInfos = new GameInfo[len];
        for (int i = 0; i < len; ++i)
        {
            GameInfos[i] = new GameInfo(_node[i]);
        }
    }
}
