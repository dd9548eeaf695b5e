/*
 * Reads an end-of-game message. The integer gamestate is cast to GameState, and each row of
 * message.table that has a "5" key becomes a ScoreLine, in table order.
 */
using System.Collections.Generic;
using SimpleJSON;

public class GameDoneDTO : DTO
{
    public GameState GameState;
    public List<ScoreLine> ScoreList;

    public GameDoneDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;

        GameState = (GameState) _node["message"]["gamestate"].AsInt;
        
        ScoreList = new List<ScoreLine>();
        int count = _node["message"]["table"].Count;
        for (int i = 0; i < count; ++i)
        {
            // Rows without a "5" key are skipped, so ScoreList can be shorter than the table.
            if (_node["message"]["table"][i]["5"] != null)
            {
                ScoreLine scoreLine = new ScoreLine(_node["message"]["table"][i]);
                ScoreList.Add(scoreLine);
            }
        }
    }
}
