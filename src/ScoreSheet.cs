/*
 * Drives the score sheet UI: player names, the ScoreLineView rows, an orders row, the end-of-game
 * podium and a screenshot. UpdateScoreListView fills rows from interpreted lines and hides the
 * rest. SetOrders then writes orders into the first free row, starting from the image index where
 * the last update stopped. Names, podium and rows are rotated through _gameLeader, which SetNames
 * stores and which stays 1 until then.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreSheet : MonoBehaviour
{
    public TextMeshProUGUI[] Names;
    
    public List<ScoreLineView> ScoreLineViews;

    public RectTransform Container;
    public RectTransform ContainerIn;

    public TextMeshProUGUI GameId;


    public GameObject BackgroundEndOfGame;
    public GameObject Podium;

    public TextMeshProUGUI[] PlaceNames;
    public Image[] PlaceNumbers;


    public Sprite[] PlaceSprites;

    public HiResScreenShots HiResScreenShots;

    private int _gameLeader = 1;

    /// <summary>
    /// Drawn once in 0..99, since Random.Range with ints excludes the upper bound, and reused as
    /// the start on every redraw.
    /// </summary>
    private int _startImageIndex;
    private int _imageIndex;

    private bool _initiated = false;

    private void Init()
    {
        if (!_initiated)
        {
            _startImageIndex = (Random.Range(0, 100));
        }
        


        _initiated = true;
    }

    public void SetNames(int gameLeader, string gameId, List<UserItem> userList)
    {
        _gameLeader = gameLeader;

        for (int i = 0; i < userList.Count; i++)
        {
            int position = userList[i].Position;

            // Positions are 1-based and ReOrder returns 1-based columns, hence the - 1.
            Names[ReOrder(position) - 1].text = userList[i].ScreenName;

            PlaceNames[ReOrder(position) - 1].text = userList[i].ScreenName;
        }

        GameId.text = gameId;
    }

    public void UpdateScoreListView(List<ScoreLine> scoreLines)
    {
        if (!_initiated)
        {
            Init();
        }



        // Restarting from _startImageIndex gives each row the same index on every redraw; each
        // shown row advances it by PlayersCount.
        _imageIndex = _startImageIndex;

        for (int i = 0; i < ScoreLineViews.Count;i++)
        {
            if (i < scoreLines.Count)
            {
                _imageIndex =  ScoreLineViews[i].Set(_gameLeader, scoreLines[i], _imageIndex);
            }
            else
            {
                ScoreLineViews[i].Hide();
            }
        }
    }


    /// <summary>
    /// Returns the first row that is an orders row, an empty Normal row or hidden, i.e. the next
    /// row to write; null when every row is filled.
    /// </summary>
    public ScoreLineView GetLastScoreLineView()
    {
        if (!_initiated)
        {
            Init();
        }

        for (int i = 0; i < ScoreLineViews.Count; i++)
        {
            if (ScoreLineViews[i].ScoreLineType == ScoreLineType.NormalOrders)
            {
                return ScoreLineViews[i];
            }

            if (ScoreLineViews[i].ScoreLineType == ScoreLineType.Normal && ScoreLineViews[i].IsEmpty)
            {
                return ScoreLineViews[i];
            }

            if (ScoreLineViews[i].ScoreLineType == ScoreLineType.Hidden)
            {
                return ScoreLineViews[i];
            }
        }

        return null;
    }

    /// <summary>
    /// Uses the same search as GetLastScoreLineView. An existing orders row stops the search, so
    /// orders are placed only once until UpdateScoreListView replaces that row.
    /// </summary>
    public void SetOrders(int gameLeader, Dictionary<int, int> orders)
    {
        if (!_initiated)
        {
            Init();
        }

        for (int i = 0; i < ScoreLineViews.Count; i++)
        {
            if (ScoreLineViews[i].ScoreLineType == ScoreLineType.NormalOrders)
            {
                break;
            }

            if (ScoreLineViews[i].ScoreLineType == ScoreLineType.Normal && ScoreLineViews[i].IsEmpty)
            {
                var scoreLine = new ScoreLine(false, ScoreLineType.NormalOrders, orders);
                // _imageIndex is where the last UpdateScoreListView stopped, so the orders row
                // continues that sequence.
                ScoreLineViews[i].Set(gameLeader, scoreLine, _imageIndex );
                break;
            }

            if (ScoreLineViews[i].ScoreLineType == ScoreLineType.Hidden)
            {
                var scoreLine = new ScoreLine(false, ScoreLineType.NormalOrders, orders);
                ScoreLineViews[i].Set(gameLeader, scoreLine, _imageIndex);
                break;
            }
        }
    }


    /// <summary>
    /// Hide marks every row Hidden, so the next SetOrders writes into the first row.
    /// </summary>
    public void Clean()
    {
        foreach(ScoreLineView scoreLineView in ScoreLineViews)
        {
            scoreLineView.Hide();
        }

    }



    public void ShowBackgroundEndOfGame()
    {
        BackgroundEndOfGame.SetActive(true);

    }
    
    /// <summary>
    /// places maps each player position to a 1-based place, and PlaceSprites[place - 1] is shown in
    /// that player's rotated column. Every position from 1 to PlayersCount must be a key.
    /// </summary>
    public void SetPodium(Dictionary<int, int> places)
    {
        Vector2 pos = ContainerIn.anchoredPosition;
        pos.x = -50;
        ContainerIn.anchoredPosition = pos;


        Podium.SetActive(true);

        ShowBackgroundEndOfGame();

        for (int i = 1; i <= GameConstants.PlayersCount; i++)
        {
            PlaceNumbers[ReOrder(i) - 1].sprite = PlaceSprites[places[i] - 1];


            PlaceNumbers[ReOrder(i) - 1].SetNativeSize();
        }
    }


    /// <summary>
    /// Inverse of ScoreLineView.ReOrder: position minus leader, wrapped into 1..PlayersCount. With
    /// 4 players and leader 2, position 1 maps to 1 - 2 + 4 = 3 and the leader to column 4.
    /// </summary>
    private int ReOrder(int order)
    {
        order = order - _gameLeader;

        order += GameConstants.PlayersCount;

       

        if (order > GameConstants.PlayersCount)
        {
            order = order - GameConstants.PlayersCount;
        }

        if (order > GameConstants.PlayersCount)
        {
            order = order - GameConstants.PlayersCount;
        }

        return order;
    }

    /// <summary>
    /// The file name is the current time to the second with a leading slash; HiResScreenShots
    /// decides where it goes.
    /// </summary>
    public void TakeScreenshot()
    {
        HiResScreenShots.TakeHiResShot(
            "/Joker score " + System.DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss")
            + ".png");
    }
}
