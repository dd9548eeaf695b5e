/*
 * Parses two booster replies from raw text, each a "data" array turned into an array of structs in
 * reply order. UsersBoosterDTO yields UsersBooster records and PurchaseBoosterDTO yields
 * PurchaseBooster records. Both override the string form of Parse, so they take response text
 * rather than a parsed node.
 */
using System;
using SimpleJSON;

public struct UsersBooster
{
    public string Id;
    public string UserId;
    public string BoosterId;

    public int Size;
    public int Active;
    public DateTime EndDate;


    public UsersBooster(JSONNode node)
    {
        Id = node["id"].Value;
        UserId = node["user_id"].Value;
        BoosterId = node["booster_id"].Value;
        Size = node["size"].AsInt;
        Active = node["active"].AsInt;
        // An end_date of "0" leaves EndDate at DateTime.MinValue. Any other value goes through
        // DateTime.Parse, which throws FormatException on unreadable text, and then
        // ToUniversalTime, which treats an unspecified-kind result as local time.
        EndDate = DateTime.MinValue;
        if (!node["end_date"].Value.Equals("0"))
        {
            EndDate = DateTime.Parse(node["end_date"].Value).ToUniversalTime();
        }
    }
}

public struct PurchaseBooster
{
    public string Id;
    public string Codename;

    public int Limit;
    public int Time;
    public int Size;
    public int Protect;


    public PurchaseBooster(JSONNode node)
    {
        Id = node["id"].Value;
        Codename = node["codename"].Value;
        Limit = node["limit"].AsInt;
        Time = node["time"].AsInt;
        Size = node["size"].AsInt;
        Protect = node["protect"].AsInt;
    }
}

public class UsersBoosterDTO : DTO
{
    public UsersBooster[] Boosters;

    public UsersBoosterDTO(string responce)
    {
        Parse(responce);
    }

    public override void Parse(string responce)
    {
        _node = JSONNode.Parse(responce);
        int len = _node["data"].Count;
        // An empty "data" array gives a zero-length Boosters array.
        Boosters = new UsersBooster[len];

        for (int i = 0; i < len; ++i)
        {
            Boosters[i] = new UsersBooster(_node["data"][i]);
        }
    }
}

public class PurchaseBoosterDTO : DTO
{
    public PurchaseBooster[] Boosters;

    public PurchaseBoosterDTO(string responce)
    {
        Parse(responce);
    }

    public override void Parse(string responce)
    {
        _node = JSONNode.Parse(responce);
        int len = _node["data"].Count;
        Boosters = new PurchaseBooster[len];

        for (int i = 0; i < len; ++i)
        {
            Boosters[i] = new PurchaseBooster(_node["data"][i]);
        }
    }
}
