/*
 * Reads a round-results message: the game state, each player's order, the cards on the table, the
 * score rows and the list of trick winners, from which Takens is counted. Unlike WaitForDTO, it
 * keeps every table card whatever its status. It also reads cards_on_table, table and won without
 * checking that they exist.
 */
using System.Collections.Generic;
using SimpleJSON;

public class ResultsDTO : DTO
{
    public GameState GameState;
    public Dictionary<int, int> Orders;
    public Dictionary<int, int> Takens;
    public int[] WonList;
    public List<CardValue> CardsOnTable;
    public List<ScoreLine> ScoreList;

    public ResultsDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;

        GameState = (GameState) _node["message"]["gamestate"].AsInt;

        Orders = new Dictionary<int, int>();
        // Takens is filled only by the final loop, from the won entries.
        Takens = new Dictionary<int, int>();
        
        // Only positions 1 to PlayersCount whose string key exists under orders enter Orders.
        // Absent players have no key, so indexing them throws.
        for (int i = 1; i <= GameConstants.PlayersCount; ++i)
        {
            if (_node["message"]["orders"][i.ToString()] != null)
            {
                Orders.Add(i, _node["message"]["orders"][i.ToString()].AsInt);
            }
        }

        int n = _node["message"]["cards_on_table"].Count;
        CardsOnTable = new List<CardValue>();
        for (int i = 0; i < n; ++i)
        {
            string id = _node["message"]["cards_on_table"][i]["id"].Value;
            int status = _node["message"]["cards_on_table"][i]["status"].AsInt;
            string rank = _node["message"]["cards_on_table"][i]["rank"].Value;
            string suit = _node["message"]["cards_on_table"][i]["suit"].Value;
            // A missing colour or option defaults to 0, and a missing option_suit to the string
            // "0", before the CardValue is built.
            int colour = _node["message"]["cards_on_table"][i]["colour"] != null
                ? _node["message"]["cards_on_table"][i]["colour"].AsInt
                : 0;
            int option = _node["message"]["cards_on_table"][i]["option"] != null
                ? _node["message"]["cards_on_table"][i]["option"].AsInt
                : 0;
            string option_suit = _node["message"]["cards_on_table"][i]["option_suit"] != null
                ? _node["message"]["cards_on_table"][i]["option_suit"].Value
                : "0";

            CardValue card = new CardValue(id, status, rank, suit, colour, option, option_suit);
            CardsOnTable.Add(card);
        }

        ScoreList = new List<ScoreLine>();
        int count = _node["message"]["table"].Count;
        for (int i = 0; i < count; ++i)
        {
            // Rows without a "5" key are left out of ScoreList.
            if (_node["message"]["table"][i]["5"] != null)
            {
                ScoreLine scoreLine = new ScoreLine(_node["message"]["table"][i]);
                ScoreList.Add(scoreLine);
            }
        }

        // WonList keeps the winners in reply order, one entry per trick.
        int nwon = _node["message"]["won"].Count;
        WonList = new int[nwon];
        for (int i = 0; i < nwon; ++i)
        {
            WonList[i] = _node["message"]["won"][i].AsInt;
        }

        // Counts tricks per winner position the same way WaitForDTO does, so the two DTOs agree.
        for (int j = 0; j < nwon; ++j)
        {
            int position = _node["message"]["won"][j].AsInt;

            if (Takens.ContainsKey(position))
            {
                Takens[position] = Takens[position] + 1;
            }
            else
            {
                Takens.Add(position, 1);
            }
        }
    }
}
