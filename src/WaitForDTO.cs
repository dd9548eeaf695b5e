/*
 * Reads a game-progress message. Parse copies the game state, phase and wait_for position, then
 * collects the orders and the allowed order values. It splits table cards by status into the
 * current table and the last trick, and gathers the offered tricks and the trick winners. Finally
 * it counts Takens from those winners. Most sections are checked for presence before use, so
 * partial messages still parse.
 */
using System.Collections.Generic;
using SimpleJSON;

public class WaitForDTO : DTO
{
    public GameState GameState;
    public int GamePhase;
    public Dictionary<int, int> Orders;
    public Dictionary<int, int> Takens;
    public int WaitFor;
    public int[] OrdersAvailable;
    public List<CardValue> Table;
    public List<CardValue> LastTrick;
    public List<CardValue> TricksAvailable;
    public int[] WonList;

    public WaitForDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;

        GameState = (GameState) _node["message"]["gamestate"].AsInt;
        GamePhase = _node["message"]["gamephase"].AsInt;
        WaitFor = _node["message"]["wait_for"].AsInt;

        // Orders and the three card lists are rebuilt on each Parse.
        Orders = new Dictionary<int, int>();

        Table = new List<CardValue>();
        LastTrick = new List<CardValue>();
        TricksAvailable = new List<CardValue>();

        // Only positions 1 to PlayersCount with a matching string key enter Orders; the others
        // stay absent.
        for (int i = 1; i <= GameConstants.PlayersCount; ++i)
        {
            if (_node["message"]["orders"][i.ToString()] != null)
            {
                Orders.Add(i, _node["message"]["orders"][i.ToString()].AsInt);
            }
        }

        // OrdersAvailable is assigned only when present, so on a new object it stays null rather
        // than empty.
        if (_node["message"]["orders_available"] != null)
        {
            int len = _node["message"]["orders_available"].Count;
            OrdersAvailable = new int[len];
            for (int i = 0; i < len; ++i)
            {
                OrdersAvailable[i] = _node["message"]["orders_available"][i].AsInt;
            }
        }

        if (_node["message"]["cards_on_table"] != null)
        {
            int n = _node["message"]["cards_on_table"].Count;
            for (int i = 0; i < n; ++i)
            {
                string id = _node["message"]["cards_on_table"][i]["id"].Value;
                int status = _node["message"]["cards_on_table"][i]["status"].AsInt;
                string rank = _node["message"]["cards_on_table"][i]["rank"].Value;
                string suit = _node["message"]["cards_on_table"][i]["suit"].Value;
                // An absent colour or option becomes 0, and an absent option_suit becomes the
                // string "0".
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
                // Status decides placement: up to 8 goes to Table, 9 to 12 goes to LastTrick, and
                // anything above 12 is dropped. For example, status 10 lands in LastTrick and 13
                // in neither.
                if (status <= 8)
                {
                    Table.Add(card);
                }
                else if (status <= 12)
                {
                    LastTrick.Add(card);
                }
            }
        }

        if (_node["message"]["tricks_available"] != null)
        {
            // Each child of tricks_available becomes a CardValue with the same defaults as table
            // cards, but with no status filtering.
            foreach (JSONNode trick in _node["message"]["tricks_available"].Children)
            {
                string id = trick["id"].Value;
                int status = trick["status"].AsInt;
                string rank = trick["rank"].Value;
                string suit = trick["suit"].Value;
                int colour = trick["colour"] != null
                    ? trick["colour"].AsInt
                    : 0;
                int option = trick["option"] != null
                    ? trick["option"].AsInt
                    : 0;
                string option_suit = trick["option_suit"] != null
                    ? trick["option_suit"].Value
                    : "0";

                CardValue card = new CardValue(id, status, rank, suit, colour, option, option_suit);
                TricksAvailable.Add(card);
            }
        }

        // When "won" is absent, WonList stays empty and nwon stays 0, which also leaves Takens
        // empty.
        int nwon = 0;
        WonList = new int[nwon];
        if (_node["message"]["won"] != null)
        {
            nwon = _node["message"]["won"].Count;
            WonList = new int[nwon];
            for (int i = 0; i < nwon; ++i)
            {
                WonList[i] = _node["message"]["won"][i].AsInt;
            }
        }

        // Each entry of "won" names the winner of one trick, so the count per position is that
        // player's tricks taken. For example, won [2,3,2] gives Takens {2:2, 3:1}.
        Takens = new Dictionary<int, int>();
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
