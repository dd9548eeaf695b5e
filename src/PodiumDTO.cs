/*
 * Reads the end-of-game podium reply, whose keys sit at the top level rather than under "message"
 * as in the other game DTOs. Parse fills podium entries, game settings, rating changes, medals, an
 * optional hall entry and score rows through the small structs defined here. The lookup methods
 * then search those lists by uid. They scan Podium or Rating in order and fall back to fixed
 * defaults when the uid is missing. GetPodiumPosition reads the position map built from "result".
 */
using System;
using System.Collections.Generic;
using SimpleJSON;

public struct PodiumItem
{
    public string Id;
    public string Uid;
    public string ScreenName;
    public int Position;
    public JLeague League;
    public int Division;
    public PromoInfo PromoDTO;

    /// <summary>
    /// Enum.Parse needs the league string to match a JLeague member name or number and throws
    /// ArgumentException otherwise. PromoInfo is built from this same entry node, not from a nested
    /// key.
    /// </summary>
    public PodiumItem(JSONNode node)
    {
        Id = node["id"].Value;
        Uid = node["uid"].Value;
        ScreenName = node["screen_name"].Value;
        Position = node["position"].AsInt;
        League = (JLeague) Enum.Parse(typeof(JLeague), node["league"].Value);
        Division = node["division"].AsInt;
        PromoDTO = new PromoInfo(node);
    }
}

public struct GameItem
{
    public int Bid;
    public int Privacy;
    public int Leader;
    public int Short;
    public GameType GameType;

    public GameItem(JSONNode node)
    {
        Bid = node["bid"].AsInt;
        Privacy = node["privacy"].AsInt;
        Leader = node["leader"].AsInt;
        Short = node["short"].AsInt;
        GameType = (GameType) node["privacy"].AsInt;
    }
}

/// <summary>
/// The source and sourcex values are what GetRatingChange matches its filters against.
/// </summary>
public struct RatingItem
{
    public string Uid;
    public string Source;
    public string SourceX;
    public float RatingChange;

    public RatingItem(JSONNode node)
    {
        Uid = node["user_id"].Value;
        Source = node["source"].Value;
        SourceX = node["sourcex"].Value;
        RatingChange = node["rating_change"].AsFloat;
    }
}

public struct HallItem
{
    public float Points;
    public JLeague League;
    public int Division;
    public List<HallOfFameItem> Before;
    public List<HallOfFameItem> After;

    /// <summary>
    /// Before and After start empty and are filled only when their keys exist. Each is then sorted
    /// with HallItemsComparer, so their order comes from that comparer, not from the reply.
    /// </summary>
    public HallItem(JSONNode node)
    {
        Points = node["points"].AsFloat;
        League = (JLeague) Enum.Parse(typeof(JLeague), node["league"].Value);
        Division = node["division"].AsInt;
        Before = new List<HallOfFameItem>();
        if (node["before"] != null)
        {
            for (int i = 0; i < node["before"].Count; ++i)
            {
                Before.Add(new HallOfFameItem(node["before"][i]));
            }
        }
        Before.Sort(new HallItemsComparer());

        After = new List<HallOfFameItem>();
        if (node["after"] != null)
        {
            for (int i = 0; i < node["after"].Count; ++i)
            {
                After.Add(new HallOfFameItem(node["after"][i]));
            }
        }
        After.Sort(new HallItemsComparer());
    }
}

public class PodiumDTO : DTO
{
    public Dictionary<int, int> Result;
    public List<PodiumItem> Podium;
    public GameItem Game;
    public List<RatingItem> Rating;
    public UsersMedal[] Medals;
    public HallItem Hall;
    public List<ScoreLine> ScoreList;


    public PodiumDTO(JSONNode node)
    {
        Parse(node);
    }

    public override void Parse(JSONNode node)
    {
        _node = node;

        JDebug.Log("PodiumDTO: " + _node.ToString(string.Empty));

        Result = new Dictionary<int, int>();
        Podium = new List<PodiumItem>();

        Game = new GameItem(node["game"]);
        Rating = new List<RatingItem>();
        Medals = new UsersMedal[0];
        // A default HallItem has zero Points and null Before and After lists. It is replaced only
        // when "hall" is present.
        Hall = new HallItem();
        if (node["hall"] != null)
        {
            Hall = new HallItem(node["hall"]);
        }
        // Result maps table positions 1 to PlayersCount to the value under the matching string
        // key, for example "2" for position 2.
        for (int i = 1; i <= GameConstants.PlayersCount; ++i)
        {
            Result.Add(i, node["result"][i.ToString()].AsInt);
        }

        for (int i = 0; i < node["podium"].Count; i++)
        {
            PodiumItem item = new PodiumItem(node["podium"][i]);
            Podium.Add(item);
        }

        for (int i = 0; i < node["rating"].Count; i++)
        {
            RatingItem item = new RatingItem(node["rating"][i]);
            Rating.Add(item);
        }

        if (node["medals"] != null)
        {
            int mlen = node["medals"].Count;
            Medals = new UsersMedal[mlen];
            for (int i = 0; i < mlen; ++i)
            {
                Medals[i] = new UsersMedal(node["medals"][i]);
            }
        }

        ScoreList = new List<ScoreLine>();
        int count = _node["table"].Count;
        for (int i = 0; i < count; ++i)
        {
            if (_node["table"][i]["5"] != null)
            {
                ScoreLine scoreLine = new ScoreLine(_node["table"][i]);
                ScoreList.Add(scoreLine);
            }
        }
    }

    /// <summary>
    /// Throws KeyNotFoundException for any position outside 1 to GameConstants.PlayersCount,
    /// because Result holds only those keys.
    /// </summary>
    public int GetPodiumPosition(int positionOnTable)
    {
        return Result[positionOnTable];
    }

    /// <summary>
    /// Returns the league of the first podium entry whose Uid matches, or JLeague.newbie when none
    /// does.
    /// </summary>
    public JLeague GetPlayerLeague(string uid)
    {
        foreach (PodiumItem item in Podium)
        {
            if (item.Uid.Equals(uid))
            {
                return item.League;
            }
        }
        return JLeague.newbie;
    }

    /// <summary>
    /// Uses the same scan as GetPlayerLeague. A uid that is not on the podium gives division 5.
    /// </summary>
    public int GetPlayerDivision(string uid)
    {
        foreach (PodiumItem item in Podium)
        {
            if (item.Uid.Equals(uid))
            {
                return item.Division;
            }
        }
        return 5;
    }

    /// <summary>
    /// An unmatched uid gives a default PodiumItem with null strings and zero numbers, not null.
    /// </summary>
    public PodiumItem GetPodiumItem(string uid)
    {
        foreach (PodiumItem item in Podium)
        {
            if (item.Uid.Equals(uid))
            {
                return item;
            }
        }
        return new PodiumItem();
    }

    /// <summary>
    /// Sums every rating change for the uid except those whose source is correction_max or
    /// correction_min. For example, changes of 10 from another source and -3 from correction_max
    /// give 10.
    /// </summary>
    public float GetTotalRatingChange(string uid)
    {
        float result = 0f;
        foreach (RatingItem item in Rating)
        {
            if (item.Uid.Equals(uid) && !item.Source.Equals("correction_max") && !item.Source.Equals("correction_min"))
            {
                result += item.RatingChange;
            }
        }
        return result;
    }

    /// <summary>
    /// With source null, every change for the uid counts and the other filters are ignored. With
    /// source set, only matching sources count, and sourcex narrows the result further in the same
    /// way. For example, entries (game, a, 5), (game, b, 2) and (bonus, a, 1) give 7 for source
    /// "game", and 5 when sourcex "a" is added.
    /// </summary>
    public float GetRatingChange(string uid, string source = null, string sourcex = null, string exceptSource = null,
        string exceptSourceX = null)
    {
        float result = 0.0f;

        foreach (RatingItem item in Rating)
        {
            if (item.Uid.Equals(uid))
            {
                if (source == null)
                {
                    result += item.RatingChange;
                }
                else if (item.Source.Equals(source) && !item.Source.Equals(exceptSource))
                {
                    if (sourcex == null)
                    {
                        result += item.RatingChange;
                    }
                    else if (item.SourceX.Equals(sourcex) && !item.SourceX.Equals(exceptSourceX))
                    {
                        result += item.RatingChange;
                    }
                }
            }
        }

        return result;
    }
}
