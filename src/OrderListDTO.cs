/*
 * Turns the "data" array of an order-list reply into a new list of ServerOrder objects in array
 * order. The reply can be given as text or as a parsed node.
 */
using System.Collections.Generic;
using SimpleJSON;

public class OrderListDTO : DTO
{
    public List<ServerOrder> Orders;

    public OrderListDTO(string responce)
    {
        JSONNode node = JSONNode.Parse(responce);
        Parse(node);
    }

    public OrderListDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;
        Orders = new List<ServerOrder>();
        int len = node["data"].Count;
        for (int i = 0; i < len; ++i)
        {
            ServerOrder serverOrder = new ServerOrder(node["data"][i]);

            Orders.Add(serverOrder);
        }
    }
}
