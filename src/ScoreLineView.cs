/*
 * Displays one ScoreLine as a row of per-player ScorePointView cells, with columns rotated by the
 * game leader.
 */
using System;
using UnityEngine;

public class ScoreLineView: MonoBehaviour
{
    public ScorePointView[] ScorePoints;

    public GameObject Container;

    public ScoreLineType ScoreLineType;

    public bool IsEmpty;

    private int _gameLeader;

    /// <summary>
    /// Returns imageIndex advanced by PlayersCount for a shown line, or unchanged for an empty one,
    /// so consecutive rows get consecutive indices.
    /// </summary>
    public int Set(int gameLeader, ScoreLine scoreLine, int imageIndex)
    {
        IsEmpty = scoreLine.Empty;
        ScoreLineType = scoreLine.Type;

        _gameLeader = gameLeader;
        if (scoreLine.Empty)
        {
            Container.SetActive(false);
            return imageIndex;
        }


        Container.SetActive(true);

        for (int i = 1; i <= GameConstants.PlayersCount; i++)
        {
            ScorePoints[i - 1].Set(scoreLine.Type, scoreLine.ScorePoints[ReOrder(i)], imageIndex);
            imageIndex++;
        }
        return imageIndex;
    }


    public void Hide()
    {
        ScoreLineType = ScoreLineType.Hidden;
        Container.SetActive(false);
    }

    /// <summary>
    /// Column i shows player i + gameLeader wrapped into 1..PlayersCount; with 4 players and leader
    /// 2, column 3 shows player 5 - 4 = 1.
    /// </summary>
    private int ReOrder(int order)
    {
        int reordered = order + _gameLeader;

        if (reordered > GameConstants.PlayersCount)
        {
            reordered -= GameConstants.PlayersCount;
        }

        if (reordered > GameConstants.PlayersCount)
        {
            reordered -= GameConstants.PlayersCount;
        }

        return reordered;
    }
}
