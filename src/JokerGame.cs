/*
 * Runs the client side of an online trick-taking card game. It takes server messages as DTOs,
 * draws them on the scene's view components and sends the local player's actions back through a
 * WebGameInterface. Init must run first: it opens the interface, starts the rating request and
 * asks for a full snapshot. Between GetUpdateGame and the UpdateGame reply, the _updating flag
 * makes every incremental handler (Deal, WaitForOrder, WaitForHit, Results and others) return at
 * once. UpdateGame then rebuilds the seat map and resets every view before replaying the state.
 * When the game ends, GetPodium fetches the final results and picks which podium panel to show.
 */
using System;
using I2.Loc;
using UnityEngine;
using System.Xml.Serialization;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.SceneManagement;

public class JokerGame : MonoBehaviour
{
    /// <summary>
    /// Singleton reference set in Awake. Other code such as GrabDistributedCards reaches players
    /// through it, and a second copy destroys itself.
    /// </summary>
    public static JokerGame Instance = null;
    public PlayerView[] Players;
    public Deck Deck;
    public LonelyTrump LonelyTrump;
    public DistributionOnAce DistributionOnAce;
    public CardsOnTable CardsOnTable;
    public PickTrumpSuitPanel PickTrumpSuitPanel;
    public OrderPanel OrderPanel;
    public SelectJokerOptionPanel SelectJokerOptionPanelFirst;
    public SelectJokerOptionPanel SelectJokerOptionPanel;
    public LastTrick LastTrick;
    public LastTrickHelper LastTrickHelper;
    public DistributionPanel DistributionPanel;
    public ScoreView ScoreListView;
    public ScoreView ScoreListViewShare;
    public UserMissedBlock UserMissedBlock;
    public StatusBar StatusBar;
    public ChatView ChatView;
    public PodiumView Podium;
    public PodiumPromoWin PodiumPromoStart;
    public PodiumPromoWin PodiumPromoWin;
    public PodiumPromoWin PodiumPromoLose;

    private string _gameId;

    /// <summary>
    /// Handlers compare this with &lt;= and &gt;=, so they depend on the declared order of the
    /// GameState values.
    /// </summary>
    private GameState _gameState = GameState.DistributionOnAce;
    private GameInterface _interface;

    /// <summary>
    /// The local player's seat number as sent by the server. Seats run from 1 to
    /// GameConstants.PlayersCount.
    /// </summary>
    private int _position = 0;
    private int _gameleader = 0;

    private List<UserItem> _userList;
    /// <summary>
    /// Maps a server seat number to the PlayerView drawn for it. It is null until the first
    /// UpdateGame, which also rebuilds it.
    /// </summary>
    private Dictionary<int, PlayerView> _position_player;

    private bool _short;
    private GameRules _rules = GameRules.Classic;

    private CardSuit _trumpSuit = CardSuit.I;
    /// <summary>
    /// True while a deal arrives in two parts. ReadyCards then asks for the next distribution at
    /// once, and Deal uses it to continue rather than restart the deck animation.
    /// </summary>
    private bool _splitDistribution = false;
    /// <summary>
    /// Seat that was last asked to play. When a trick closes, WaitForHit and Results use it to
    /// place that seat's final card. Deal resets it to 0.
    /// </summary>
    private int _lastWaitFor = 0;

    private bool _userRatingReceived = false;
    /// <summary>
    /// Filled asynchronously by GetUserRating and compared with the podium data in GetPodium to
    /// choose the promotion panels.
    /// </summary>
    private UserRating _userRating;
    /// <summary>
    /// Keeps GetPodium to one request at a time. The request's failure path clears it, so a later
    /// call can retry.
    /// </summary>
    private bool _podiumRequested = false;
    public GameObject CameraShareGO;
    public GameObject ListShareGO;

    void Awake()
    {
        //Только для случая прямого запуска сцены
        if (Instance != null)
        {
            Debug.Log("One JokerGame Destroyed");
            Destroy(this);
            Destroy(gameObject);
            return;
        }
        Instance = this;
    }

    /// <summary>
    /// Set by GetUpdateGame and by an application pause, and cleared at the end of UpdateGame.
    /// While it is set, incoming events are dropped so they cannot be laid over a state that the
    /// next snapshot will replace.
    /// </summary>
    private bool _updating;

    /// <summary>
    /// Cards dealt to each player, indexed by GamePhase - 1, so GamePhase must be 1 to 24. Phases 1
    /// to 8 rise from 1 to 8, phases 9 to 12 deal 9, phases 13 to 20 fall from 8 to 1, and phases
    /// 21 to 24 deal 9. For example, phase 15 reads index 14, which is 6. Several branches treat a
    /// value of 9 specially.
    /// </summary>
    private int[] _lengthDistribution = new int[] {
		1,2,3,4,5,6,7,8,9,9,9,9,8,7,6,5,4,3,2,1,9,9,9,9
	};

    /// <summary>
    /// Deck size under the current rules: 38 for Classic and 36 otherwise. The deck animations and
    /// UpdateDeck's remaining-card count use it.
    /// </summary>
    public int CurrentDeckSize
    {
        get
        {
            int result = 36;
            if (_rules == GameRules.Classic)
                result = 38;
            return result;
        }
    }

    public string GameId
    {
        get
        {
            return _gameId;
        }
    }

    /// <summary>
    /// Must run before any server event arrives, because every handler uses _interface or the seat
    /// map. GetUpdateGame sets _updating, so events are dropped until the first snapshot is
    /// applied.
    /// </summary>
    public void Init(string gameId)
    {
        Debug.Log("JG Init: " + Time.realtimeSinceStartup);
        this._gameId = gameId;

        _interface = new WebGameInterface();
        _interface.Init(_gameId);

        GetUserRating();
        GetUpdateGame();
    }

    /// <summary>
    /// Looks up a seat in the seat map. Before the first UpdateGame the map is null, and a seat
    /// missing from the map throws KeyNotFoundException.
    /// </summary>
    public PlayerView GetPlayer(int position)
    {
        return _position_player[position];
    }

    #region Communication to the View

    /// <summary>
    /// After a (re)connection the client asks for a full snapshot rather than trusting what it drew
    /// before.
    /// </summary>
    public void OnConnectionOpened()
    {
        GetUpdateGame();
    }

    /// <summary>
    /// Applies a full game snapshot from scratch. It stores the seat and state fields, rebuilds the
    /// seat map, resets every view, fills in user info and the score list, and then replays the
    /// helpers that fit GameState. Clearing _updating at the end lets the incremental handlers run
    /// again.
    /// </summary>
    public void UpdateGame(UpdateGameDTO updateGameDTO)
    {
        
        _position = updateGameDTO.Position;
        _gameleader = updateGameDTO.GameLeader;
        _gameState = updateGameDTO.GameState;

        _trumpSuit = updateGameDTO.TrumpSuit;
        _splitDistribution = false;
        
        _position_player = new Dictionary<int, PlayerView>();
        for (int i = 0, ld = Players.Length; i < ld; i++)
        {
            // Rotates seats so Players[0] is always the local seat. For example, with 4 views and
            // _position 3, i = 0..3 maps to seats 3, 4, 1 and 2.
            _position_player.Add((_position + i - 1) % ld + 1, Players[i]);
        }

        // Every view goes back to its default state first, so the replay below never stacks on
        // what was drawn before the snapshot.
        foreach (var pv in Players)
        {
            pv.SetDefaultState();
        }
        DistributionOnAce.SetDefaultState();
        Deck.SetDefaultState();
        LonelyTrump.SetDefaultState();
        CardsOnTable.SetDefaultState();
        LastTrick.SetDefaultState();
        LastTrickHelper.SetDefaultState();
        DistributionPanel.SetDefaultState();
        ScoreListView.SetDefaultState();
        PickTrumpSuitPanel.Hide();
        OrderPanel.Hide();
        SelectJokerOptionPanelFirst.Hide();
        SelectJokerOptionPanel.Hide();

        foreach (var user in updateGameDTO.UserList)
        {
            // Only the local user's online flag drives UserMissedBlock. Every user's info goes to
            // their own seat view.
            if (user.Position == updateGameDTO.Position)
            {
                UserMissedBlock.SetOnline(user.Online);
            }
            _position_player[user.Position].SetUserInfo(user);
        }

        this._rules = updateGameDTO.Rules;
        this._short = updateGameDTO.Short;

        this._userList = updateGameDTO.UserList;
        ScoreListView.SetState(_rules, _short, _gameleader, _gameId, _userList, updateGameDTO.ScoreList);
        
        this.ChatView.Init(updateGameDTO.Position, updateGameDTO.UserList);
        // A GamePhase outside 1 to 24 throws IndexOutOfRangeException here.
        int len_distribution = _lengthDistribution[updateGameDTO.GamePhase - 1];
        // In nine-card phases the face-up trump card is dropped from the snapshot in three cases:
        // when Hands holds exactly 12 entries, under non-Classic rules, and during a split deal.
        // The first and third cases also clear the suit. A null Trump makes UpdateDeck skip
        // Deck.SetCards, and a cleared suit keeps LonelyTrump hidden as well.
        if (len_distribution == 9)
        {
            //special 12 krug
            if (updateGameDTO.Hands.Count == 12)
            {
                updateGameDTO.Trump = null;
                updateGameDTO.TrumpSuit = CardSuit.I;
            }
            if (_rules != GameRules.Classic)
                updateGameDTO.Trump = null;

            if (updateGameDTO.Split)
            {
                updateGameDTO.Trump = null;
                updateGameDTO.TrumpSuit = CardSuit.I;
            }
        }

        if (updateGameDTO.GameState == GameState.DistributionOnAce)
        {
            // Fallback in case no ready signal arrives: the distribution is requested after 20 s.
            // GetDistribution cancels this timer when it is called earlier.
            this.Invoke("GetDistribution", 20f);
        }
        // Each later state replays everything the earlier states need, plus its own parts. Hands
        // and deck come first, then trick counts, and then the turn indicator.
        if (updateGameDTO.GameState == GameState.Distribution)
        {
            UpdateHands(updateGameDTO);
            UpdateDeck(updateGameDTO);
        }
        if (updateGameDTO.GameState == GameState.Order)
        {
            UpdateHands(updateGameDTO);
            UpdateDeck(updateGameDTO);
            UpdateTrick(updateGameDTO);
            UpdateGoOrder(updateGameDTO);
        }
        if (updateGameDTO.GameState == GameState.Hit)
        {
            UpdateHands(updateGameDTO);
            UpdateDeck(updateGameDTO);
            UpdateTrick(updateGameDTO);
            UpdateCardsOnTable(updateGameDTO);            
            UpdateGoHit(updateGameDTO);
            UpdateLastTrick(updateGameDTO);
            UpdateScoreOrders(updateGameDTO);
        }
        if (updateGameDTO.GameState == GameState.GameDone)
        {
            // Cancelling first keeps only one podium request pending, even when snapshots arrive
            // one after another.
            CancelInvoke("GetPodium");
            Invoke("GetPodium", 1f);
        }
        // The seat being waited on is kept so the next WaitForHit or Results can place that seat's
        // card.
        _lastWaitFor = updateGameDTO.WaitFor;
        _updating = false;
    }

    public void DrawLeader(UpdateGameDTO updateGameDTO)
    {
		// Starts the draw for the first dealer. It deals table cards up to FirstCardOnAce using
		// the current deck size.
		Debug.Log ("DrawLeader time: " + Time.realtimeSinceStartup + ", updating: " + _updating);
        if (_updating)
            return;
        _gameState = updateGameDTO.GameState;
        Deck.RunDistributionOnAce(CurrentDeckSize, updateGameDTO.Table, updateGameDTO.FirstCardOnAce);
    }

    /// <summary>
    /// Called when the server signals that the cards are ready. During a split deal, or when the
    /// state is still Distribution, the next distribution is requested at once. Otherwise the
    /// hands, deck and trump are cleared first, and the request waits 1.5 s so the hide animations
    /// can play.
    /// </summary>
    public void ReadyCards(ReadyCardsDTO readyCardsDTO)
    {
        Debug.Log("Joker ReadyCards. GameState: " + _gameState + ", Time: " + Time.realtimeSinceStartup);
        if (_updating)
            return;

		if (_splitDistribution)
		{
            Debug.Log("GameDeal GetDistribution split");
			GetDistribution();
		}
        else if (_gameState == GameState.Distribution)
        {
            Debug.Log("GameDeal GetDistribution split. continue after update game");
            GetDistribution();
        }
		else
		{
            Debug.Log("GameDeal GetDistribution after 1.5 sec");
			//оптимизация, в хороших случаях достаточно 1.5 сек
			for (int i = 0; i < GameConstants.PlayersCount; i++)
			{
				Players [i].SetDefaultState();
			}
			Deck.Hide ();
			LonelyTrump.PlayAnimationHide();

            LastTrickHelper.SetDefaultState();
			Invoke("GetDistribution", 1.50f);
		}
    }

    /// <summary>
    /// Handles a deal event in one of three forms. With a Trump card it is a full deal. With Split
    /// and no trump it is the first part of a split deal. With neither, it is the second part,
    /// which follows the trump-suit choice.
    /// </summary>
    public void Deal(UpdateGameDTO updateGameDTO)
    {
        Debug.Log("Joker Game: Deal. Time: " + Time.realtimeSinceStartup);
        if (_updating)
            return;
        _gameState = updateGameDTO.GameState;
        _trumpSuit = updateGameDTO.TrumpSuit;

        int d_pos = updateGameDTO.GamePhase + updateGameDTO.GameLeader - 1; 
        // Wraps the dealer into 1..PlayersCount. With PlayersCount 4, phase 4 and leader 2 give 5,
        // so (5-1)%4+1 = 1.
        d_pos = (d_pos - 1) % GameConstants.PlayersCount + 1;
        
        Anchor d_anchor = _position_player[d_pos].Anchor;
        int distributionCount = _lengthDistribution[updateGameDTO.GamePhase - 1];

        if (updateGameDTO.Trump != null)
        {
            Debug.Log("Joker Game. Distibution usual");
            Deck.DistributionStart(CurrentDeckSize, updateGameDTO.Hands, updateGameDTO.TrumpSuit, updateGameDTO.Trump, d_pos, d_anchor);

            _splitDistribution = false;
            DistributionPanel.SetDistributionLenght(distributionCount, -1);

            if (updateGameDTO.GamePhase == 1)
            {
                StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/DistributionFirstDealer"), _position_player[d_pos].UserItem.ScreenName));
            }
            else
            {
                StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/DistributionDealer"), _position_player[d_pos].UserItem.ScreenName, distributionCount));
            }
        }
        else if (updateGameDTO.Split)
        {
            // If seat 1 already holds cards, the first part is on screen already, so only the
            // split flag and panel are updated.
            if (_position_player[1].Hand.CardsCount != 0)
            {
                _splitDistribution = true;
                DistributionPanel.SetDistributionLenght(distributionCount, -1);
                return;
            }
            else
            {
                Debug.Log("Joker Game. Distibution first part");
                Deck.DistributionStart(CurrentDeckSize, updateGameDTO.Hands, CardSuit.I, null, d_pos, d_anchor);
                _splitDistribution = true;
                DistributionPanel.SetDistributionLenght(distributionCount, -1);

                if (updateGameDTO.GamePhase == 1)
                {
                    StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/DistributionFirstDealer"), _position_player[d_pos].UserItem.ScreenName));
                }
                else
                {
                    StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/DistributionDealer"), _position_player[d_pos].UserItem.ScreenName, distributionCount));
                }
            }
        }
        else
        {
            Debug.Log("Joker Game. Distibution second part");
            // The trump suit is chosen by the seat after the dealer. For example, dealer 4 of 4
            // gives tsPos 1.
            int tsPos = d_pos + 1;
            tsPos = (tsPos - 1) % GameConstants.PlayersCount + 1;

            if (tsPos == _position)
            {
                PickTrumpSuitPanel.Hide();
            }

            // Takes 24 entries starting at index 12, the cards not dealt in the first part. Hands
            // must hold at least 36 entries or GetRange throws ArgumentException.
            List<CardValue> cardValues = updateGameDTO.Hands.GetRange(12, 24);

            _position_player[tsPos].Timer.Stop();
            LonelyTrump.PlayAnimationShow(updateGameDTO.TrumpSuit, _position_player[tsPos].Anchor);
            // If the first part was animated, the deck goes on from it. Otherwise, an empty hand
            // at seat 1 means nothing was dealt locally, so a full snapshot is requested and the
            // event dropped. Failing that, a new 24-card deal starts from the dealer.
            if (_splitDistribution)
                Deck.DistributionContinue(cardValues, updateGameDTO.TrumpSuit);
            else
            {
                var player = _position_player[1];
                if (player.Hand.CardsCount == 0)
                {
                    GetUpdateGame();
                    return;
                }
                Deck.DistributionStart(24, cardValues, updateGameDTO.TrumpSuit, null, d_pos, d_anchor);

            }
            _splitDistribution = false;
            // Suit J gets a message without suit text. Every other suit looks up its localized
            // text and sprite under keys built from the enum name.
            if (_trumpSuit == CardSuit.J)
            {
                _position_player[tsPos].ShowBalloonPhrase(null, LocalizationManager.GetTermTranslation("StatusChatMessage/SuitOrderedJ"));
                StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/SuitOrderedJ"), _position_player[tsPos].UserItem.ScreenName));
            }
            else
            {
                string statusChatMsg = LocalizationManager.GetTermTranslation("StatusChatMessage/SuitOrdered");
                string statusMsg = LocalizationManager.GetTermTranslation("StatusBar/SuitOrdered");

                string sprite = LocalizationManager.GetTermTranslation("Common/Suit/Sprite/" + _trumpSuit);
                string text = LocalizationManager.GetTermTranslation("Common/Suit/Text/" + _trumpSuit);

                _position_player[tsPos].ShowBalloonPhrase(null, string.Format(statusChatMsg, text, sprite));
                StatusBar.AddMessage(string.Format(statusMsg, _position_player[tsPos].UserItem.ScreenName, text, sprite));
            }

        }
        // Resets the last-waited seat, because no card has been played in the new deal yet.
        _lastWaitFor = 0;
    }

    /// <summary>
    /// Shows whose turn it is to bid. It first records the bid just made by the previous seat. When
    /// the local player is to bid, it posts a status line for each blocked value and opens the
    /// order panel.
    /// </summary>
    public void WaitForOrder(WaitForDTO waitForDTO)
    {
        Debug.Log("Joker WaitForOrder Time: " + Time.realtimeSinceStartup + ", _updating: " + _updating + ", GameState: " + waitForDTO.GameState);        
        if (_updating)
            return;

        // A client still at or before Distribution asks for a full snapshot. This event is still
        // applied now, and the snapshot then replaces it.
        if (_gameState <= GameState.Distribution)
            GetUpdateGame();
        
        _gameState = GameState.Order;
        if (waitForDTO.Orders.Count != 0)
        {
            // Seat before WaitFor, wrapped into 1..PlayersCount. With PlayersCount 4, WaitFor 1
            // gives (1+4-2)%4+1 = 4, and WaitFor 3 gives 2. Orders must contain that seat whenever
            // it is not empty.
            int prevPos = (waitForDTO.WaitFor + GameConstants.PlayersCount - 2) % GameConstants.PlayersCount + 1;
            _position_player[prevPos].SetOrder(waitForDTO.Orders[prevPos]);
            _position_player[prevPos].ShowBalloonOrder(waitForDTO.Orders[prevPos]);
            if (prevPos == _position)
            {
                OrderPanel.Hide();
            }
        }
        if (waitForDTO.WaitFor == _position)
        {
            bool isValid = false;
            // Checks each order value from 0 up to the cards in this phase. Every value missing
            // from OrdersAvailable posts a GoOrderExcept line, with 0 shown as "-".
            for (int i = 0; i <= _lengthDistribution[waitForDTO.GamePhase - 1]; i++)
            {
                isValid = false;
                foreach (int value in waitForDTO.OrdersAvailable)
                {
                    if (value == i)
                    {
                        isValid = true;
                    }
                }
                if (!isValid)
                    StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/GoOrderExcept"), _position_player[_position].UserItem.ScreenName, i == 0 ? "-" : i.ToString()));
            }
            // After the loop, isValid reflects only the highest value. GoOrder is posted when that
            // value is missing from OrdersAvailable.
            if (!isValid)
                StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/GoOrder"), _position_player[_position].UserItem.ScreenName));

            OrderPanel.Show(_lengthDistribution[waitForDTO.GamePhase - 1], waitForDTO.OrdersAvailable, _position_player[_position].UserItem.ScreenName);

        }
        // The bidding indicator starts on every client for the seat being waited on, including the
        // local seat.
        _position_player[waitForDTO.WaitFor].GoOrder();
    }

    /// <summary>
    /// Advances the play phase. It completes the bidding on the first turn, refreshes trick counts,
    /// draws the card just played or closes the finished trick, and then starts the next seat's
    /// turn.
    /// </summary>
    public void WaitForHit(WaitForDTO waitForDTO)
    {
        if (_updating)
            return;

        if (_gameState <= GameState.Distribution)
            GetUpdateGame();
        _gameState = GameState.Hit;

        

        int prevPos = (waitForDTO.WaitFor + GameConstants.PlayersCount - 2) % GameConstants.PlayersCount + 1;

        int tableCount = waitForDTO.Table.Count;
        int lastTrickCount = waitForDTO.LastTrick.Count;
        // An empty table with no last trick means this is the first play of the deal. The final
        // bid is recorded and all bids go to the score list.
        if (tableCount == 0 && lastTrickCount == 0)
        {
            _position_player[prevPos].SetOrder(waitForDTO.Orders[prevPos]);
            _position_player[prevPos].ShowBalloonOrder(waitForDTO.Orders[prevPos]);
            if (prevPos == _position)
            {
                OrderPanel.Hide();
            }
            ScoreListView.ShowOrders(_gameleader, waitForDTO.Orders);
        }

        // Orders must hold every seat, or the indexer throws. A seat missing from Takens counts as
        // 0 tricks taken, and the bid sum feeds the distribution panel.
        int sumTrick = 0;
        for (int pos = 1; pos <= GameConstants.PlayersCount; pos++)
        {
            int taken = 0;
            if (waitForDTO.Takens.ContainsKey(pos))
                taken = waitForDTO.Takens[pos];

            int order = waitForDTO.Orders[pos];
            sumTrick += order;

            _position_player[pos].Trick.SetTrick(order, taken);
        }
        DistributionPanel.SetDistributionLenght(_lengthDistribution[waitForDTO.GamePhase - 1], sumTrick);

        // An empty table with a last trick means a trick has just closed. The closing card is
        // found in LastTrick with status _lastWaitFor + 8. The trick then moves toward the winner,
        // the last entry of WonList.
        if (tableCount == 0 && lastTrickCount != 0)
        {
            if (_lastWaitFor == _position)
            {
                SelectJokerOptionPanelFirst.Hide();
                SelectJokerOptionPanel.Hide();
            }

            CardValue lastCard = GameHelper.GetFirstCardWithStatus(waitForDTO.LastTrick, _lastWaitFor + 8);
            _position_player[_lastWaitFor].SetHit(lastCard, _trumpSuit, false);


            CardsOnTable.GrabTrick(_position_player[waitForDTO.WonList[waitForDTO.WonList.Length - 1]].Anchor);
            LastTrickHelper.SetCards(waitForDTO.LastTrick, _position_player[waitForDTO.WonList[waitForDTO.WonList.Length - 1]].Anchor);
        }

        if (tableCount != 0)
        {
            if (waitForDTO.WaitFor == _position)
            {
                SelectJokerOptionPanelFirst.Hide();
                SelectJokerOptionPanel.Hide();
            }

            // Status prevPos + 4 picks the card that seat has on the current table.
            _position_player[prevPos].SetHit(GameHelper.GetFirstCardWithStatus(waitForDTO.Table, prevPos + 4), _trumpSuit,  false);
        }


		// The local seat asks the server through UpdateWaitFor instead of starting its turn here.
		// Other seats start a turn with no playable cards.
		if (waitForDTO.WaitFor == _position)
            UpdateWaitFor();
		else
            _position_player[waitForDTO.WaitFor].GoHit(false, null);
        _lastWaitFor = waitForDTO.WaitFor;
    }

    /// <summary>
    /// Starts an interactive turn for WaitFor, using the playable cards sent by the server.
    /// </summary>
    public void UpdateWaitForHit(WaitForDTO waitForDTO)
    {
        if (_updating)
            return;
        _position_player[waitForDTO.WaitFor].GoHit(true, waitForDTO.TricksAvailable);
        _lastWaitFor = waitForDTO.WaitFor;
    }

    /// <summary>
    /// Closes a deal. It sets final bid and taken counts, draws the closing card, moves the trick
    /// to its winner, updates the score list, and posts one status line per seat from the newest
    /// score line.
    /// </summary>
    public void Results(ResultsDTO resultsDTO)
    {
        if (_updating)
            return;
        _gameState = GameState.Results;
        int sumTrick = 0;
        for (int pos = 1; pos <= GameConstants.PlayersCount; pos++)
        {
            int taken = 0;
            if (resultsDTO.Takens.ContainsKey(pos))
                taken = resultsDTO.Takens[pos];

            int order = resultsDTO.Orders[pos];
            sumTrick += order;
            _position_player[pos].Trick.SetTrick(order, taken);
        }
        if (resultsDTO.CardsOnTable.Count != 0)
        {
            if (_lastWaitFor == _position)
            {
                SelectJokerOptionPanelFirst.Hide();
                SelectJokerOptionPanel.Hide();
            }
            // The closing card is looked up by table status _lastWaitFor + 4 first, and by
            // _lastWaitFor + 8 if that is not found.
            CardValue lastCard = GameHelper.GetFirstCardWithStatus(resultsDTO.CardsOnTable, _lastWaitFor + 4);
            if (lastCard == null)
            {
                lastCard = GameHelper.GetFirstCardWithStatus(resultsDTO.CardsOnTable, _lastWaitFor + 8);
            }
            Debug.Log("Results set hit player: " + _lastWaitFor + ", card: " + lastCard.GetCode());
            _position_player[_lastWaitFor].SetHit(lastCard, CardSuit.I, false);
        }

        CardsOnTable.GrabTrick(_position_player[resultsDTO.WonList[resultsDTO.WonList.Length - 1]].Anchor);
        LastTrickHelper.SetCards(resultsDTO.CardsOnTable, _position_player[resultsDTO.WonList[resultsDTO.WonList.Length - 1]].Anchor);
        ScoreListView.UpdateScoreListView(resultsDTO.ScoreList);

        // ScoreList must not be empty, since the newest line is read from its end.
        ScoreLine lastScoreLine = resultsDTO.ScoreList[resultsDTO.ScoreList.Count - 1];
        foreach (int pos in lastScoreLine.ScorePoints.Keys)
        {
            int order = lastScoreLine.ScorePoints[pos].Ordered;
            int taken = lastScoreLine.ScorePoints[pos].Taken;
            int score = lastScoreLine.ScorePoints[pos].Score;
            // A bid that was met gets a message sized to the bid: 0, 1, 2 to 4, or 5 to 9. A bid
            // above 9 posts nothing.
            if (order == taken)
            {
                if (order == 0)
                    StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/OrderTakenZero"), _position_player[pos].UserItem.ScreenName, score));
                if (order == 1)
                    StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/OrderTakenOne"), _position_player[pos].UserItem.ScreenName, order, score));
                if (order >= 2 && order <= 4)
                    StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/OrderTakenFew"), _position_player[pos].UserItem.ScreenName, order, score));
                if (order >= 5 && order <= 9)
                    StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/OrderTakenMany"), _position_player[pos].UserItem.ScreenName, order, score));
            }
            else
            {
                // Taking no tricks after a nonzero bid gets its own message. Otherwise delta =
                // order - taken chooses the message: for example, a bid of 3 with 5 taken gives
                // -2, so OrderOver is posted with 2.
                if (taken == 0)
                {
                    StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/HishtTaken"), _position_player[pos].UserItem.ScreenName));
                    continue;
                }
                int delta = order - taken;
                StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation(delta < 0 ? "StatusBar/OrderOver" : "StatusBar/OrderUnder"), _position_player[pos].UserItem.ScreenName, Mathf.Abs(delta), score));
            }
        }
    }

    public void UserMissed(UserMissedDTO userMissedDTO)
    {
        Debug.Log("Joker Game. UserMissed: " + userMissedDTO.Missed);
        // Marks the seat offline. If it is the local seat, UserMissedBlock is updated too.
        _position_player[userMissedDTO.Missed].SetOnline(false);
        if (userMissedDTO.Missed == _position)
        {
            UserMissedBlock.SetOnline(false);
        }
    }

    public void ChannelError(ChannelErrorDTO channelError)
    {
        Debug.Log("Joker Game. ChannelError: " + channelError.Error);
        // Only the "Not enough cash" error gets a reaction, which opens the shop on tab 0. Other
        // errors are just logged.
        switch (channelError.Error)
        {
            case "Not enough cash":
                PopupShopArgs openArgs = new PopupShopArgs();
                openArgs.Tab = 0;
                PopupController.instance.ShowPopup(PopupType.Shop, openArgs);
                break;
            default:
                break;
        }
    }

    public void UserRecovered(UserMissedDTO userMissedDTO)
    {
        Debug.Log("Joker Game. UserRecovered: " + userMissedDTO.Missed);
        // The seat comes from the Recovered field, not from Missed.
        _position_player[userMissedDTO.Recovered].SetOnline(true);
        if (userMissedDTO.Recovered == _position)
        {
            UserMissedBlock.SetOnline(true);
        }
    }

    public void ChatMessage(ChatMessageDTO chatMessage)
    {
        Debug.Log("Chat message received");
        // Any error on a chat message opens the shop on tab 0 and skips the display.
        if (chatMessage.Error != null)
        {
            PopupShopArgs openArgs = new PopupShopArgs();
            openArgs.Tab = 0;
            PopupController.instance.ShowPopup(PopupType.Shop, openArgs);
        }
        else
        {
            if (chatMessage.Category.Equals("phrases"))
            {
                // A phrase with Receiver 0 has no addressee. Other categories always index
                // Receiver, so it must be a valid seat for them.
                if (chatMessage.Receiver == 0)
                {
                    _position_player[chatMessage.Sender].ShowBalloonPhrase(null, ChatView.GetNameText(chatMessage.Codename));
                }
                else
                {
                    _position_player[chatMessage.Sender].ShowBalloonPhrase(_position_player[chatMessage.Receiver].UserItem.ScreenName, ChatView.GetNameText(chatMessage.Codename));
                }

            }
            if (chatMessage.Category.Equals("smiles"))
            {
                _position_player[chatMessage.Sender].ShowBalloonSmile(chatMessage.Codename);
            }
            if (chatMessage.Category.Equals("podarki"))
            {
                // The gift animation flies to a point 50 units below the receiver's avatar.
                _position_player[chatMessage.Sender].LaunchGiftMessage(chatMessage.Codename, _position_player[chatMessage.Receiver].Avatar.transform.position + new Vector3(0,-50f,0));
                _position_player[chatMessage.Sender].ShowBalloonPhrase(_position_player[chatMessage.Receiver].UserItem.ScreenName, ChatView.GetNameText(chatMessage.Codename));
            }
            if (chatMessage.Category.Equals("izdevki"))
            {
                _position_player[chatMessage.Sender].LaunchIzdevkiMessage(chatMessage.Codename, _position_player[chatMessage.Receiver].Avatar.transform.position);
                _position_player[chatMessage.Sender].ShowBalloonPhrase(_position_player[chatMessage.Receiver].UserItem.ScreenName, ChatView.GetNameText(chatMessage.Codename));
            }
        }
    }

    /// <summary>
    /// Asks for the podium at once unless a snapshot is pending. The snapshot path schedules it
    /// instead, and _podiumRequested stops a second request.
    /// </summary>
    public void GameDone(GameDoneDTO gameDoneDTO)
    {
        Debug.Log("GameDone. Time: " + Time.realtimeSinceStartup);
        if (_updating)
            return;
        GetPodium();
    }

    #endregion

    #region Communication from the View

    #region Helpers
    /// <summary>
    /// Each seat's hand gets the cards whose status equals that seat's number.
    /// </summary>
    private void UpdateHands(UpdateGameDTO updateGameDTO)
    {
        for (int pos = 1; pos <= GameConstants.PlayersCount; pos++)
        {
            List<CardValue> cardValues = GameHelper.ExtractCardValuesWithStatus(updateGameDTO.Hands, pos);
            _position_player[pos].Hand.SetCards(cardValues, updateGameDTO.TrumpSuit);
        }
    }

    /// <summary>
    /// Sets the panel's card count and draws the deck or lone trump suit. The deck shows what is
    /// left after dealing: for example, Classic 38 with 4 players in phase 3 leaves 38 - 4*3 = 26.
    /// Without a trump card but with a suit, LonelyTrump shows only in nine-card phases with 36
    /// entries in Hands while the state is Distribution, and always in later states.
    /// </summary>
    private void UpdateDeck(UpdateGameDTO updateGameDTO)
    {
        int distributionCount = _lengthDistribution[updateGameDTO.GamePhase - 1];

        DistributionPanel.SetDistributionLenght(distributionCount, -1);
        if (updateGameDTO.Trump != null)
        {
            Deck.SetCards(CurrentDeckSize - GameConstants.PlayersCount * distributionCount, updateGameDTO.TrumpSuit, updateGameDTO.Trump);
        }
        else if (updateGameDTO.TrumpSuit != CardSuit.I)
        {
            if (updateGameDTO.GameState == GameState.Distribution)
            {
                if (distributionCount == 9 && updateGameDTO.Hands.Count == 36)
                    LonelyTrump.Show(updateGameDTO.TrumpSuit);
            }
            else
            {
                LonelyTrump.Show(updateGameDTO.TrumpSuit);
            }

        }
    }

    private void UpdateTrick(UpdateGameDTO updateGameDTO)
    {
        int sumTrick = 0;
        for (int pos = 1; pos <= GameConstants.PlayersCount; pos++)
        {
            // A seat with no bid yet passes -2 to SetTrick.
            int order = -2;
            if (updateGameDTO.Orders.ContainsKey(pos))
                order = updateGameDTO.Orders[pos];

            int taken = 0;
            if (updateGameDTO.GameState >= GameState.Results)
                taken = 0;
            if (updateGameDTO.Takens.ContainsKey(pos))
                taken = updateGameDTO.Takens[pos];

            sumTrick += order;
            _position_player[pos].Trick.SetTrick(order, taken);
        }

        // The distribution panel gets the bid sum only from Results onward. Earlier states keep
        // the -1 set by UpdateDeck.
        if (updateGameDTO.GameState >= GameState.Results)
            DistributionPanel.SetDistributionLenght(_lengthDistribution[updateGameDTO.GamePhase - 1], sumTrick);
    }

    private void UpdateGoOrder(UpdateGameDTO updateGameDTO)
    {
        if (updateGameDTO.WaitFor == updateGameDTO.Position)
        {
            OrderPanel.Show(_lengthDistribution[updateGameDTO.GamePhase - 1], updateGameDTO.OrdersAvailable, _position_player[updateGameDTO.Position].UserItem.ScreenName);
        }
        _position_player[updateGameDTO.WaitFor].GoOrder();
    }
    private void UpdateGoHit(UpdateGameDTO updateGameDTO)
    {
        // Only the local seat's turn is interactive. For other seats the available cards are
        // passed but the flag is false.
        _position_player[updateGameDTO.WaitFor].GoHit(updateGameDTO.Position == updateGameDTO.WaitFor, updateGameDTO.TricksAvailable);
        _lastWaitFor = updateGameDTO.WaitFor;
    }

    private void UpdateScoreOrders(UpdateGameDTO updateGameDTO)
    {
        ScoreListView.ShowOrders(updateGameDTO.GameLeader, updateGameDTO.Orders);
    }

    private void UpdateCardsOnTable(UpdateGameDTO updateGameDTO)
    {
        CardsOnTable.SetCards(updateGameDTO.Table);
    }

    private void UpdateLastTrick(UpdateGameDTO updateGameDTO)
    {
        // The last-trick view is filled only when a trick has closed. WonList's last entry gives
        // the winner's anchor.
        if (updateGameDTO.LastTrick.Count > 0)
        {
            LastTrickHelper.SetCards(updateGameDTO.LastTrick, _position_player[updateGameDTO.WonList[updateGameDTO.WonList.Length - 1]].Anchor);
        }
    }
    #endregion

    /// <summary>
    /// Leaves both server channels. ExitToMainMenu calls this before changing scene.
    /// </summary>
    public void Unsubscribe()
    {
        _interface.UnsubscribeGameChannel();
        _interface.UnsubscribeUserChannel();
    }

    #region server api game

    /// <summary>
    /// Does nothing before Init. Otherwise it sets _updating until UpdateGame arrives, so events
    /// that come meanwhile are ignored.
    /// </summary>
    public void GetUpdateGame()
    {
        Debug.Log("GetUpdateGame time: " + Time.realtimeSinceStartup);
        if (_interface == null)
            return;
        _updating = true;
        _interface.UpdateGame();
    }


    /// <summary>
    /// Cancelling first means the 20 s fallback or the 1.5 s delay cannot send a second request
    /// after this one.
    /// </summary>
    public void GetDistribution()
    {
        Debug.Log("GetDistribution time: " + Time.realtimeSinceStartup);
        CancelInvoke("GetDistribution");
        _interface.GetDistribution();
    }

	public void SendDistributionDone()
	{
        Debug.Log("SendDistributionDone time: " + Time.realtimeSinceStartup);
		_interface.SendDistributionDone ();
	}

	public void SendTrump(CardSuit trumpSuit)
	{
		_interface.SendTrump(trumpSuit);
	}

	public void SendOrder(int order)
	{
		_interface.SendOrder(order);
	}

	public void UpdateWaitFor()
	{
		_interface.UpdateWaitFor ();
	}

	/// <summary>
	/// The card is drawn as played locally before it is sent to the server.
	/// </summary>
	public void SendHit(CardValue cardValue)
	{
		_position_player[_position].SetHit(cardValue, CardSuit.I, true);
		_interface.SendHit(cardValue);
	}

	public void RecoverControl()
	{
        Debug.Log("Send Recover");
        // Asks the server to return control of the game to this player. A positive value triggers
        // a full resync.
        Managers.Instance.HttpWrapper.RecoverGame(_gameId, (success, value) =>
		{
            Debug.Log("RecoverGame responce value: " + value);
			if (value > 0)
			{
				GetUpdateGame();
			}
		});
	}

    public void SendChatMessage(ServerProduct product, int receiver)
    {
        Debug.Log("SendChatMessage codename: " + product.codename);
        // The sender is always the local seat. The server gets the product's codename and
        // category.
        _interface.SendChatMessage(_position, receiver, product.codename, product.category);
    }

    /// <summary>
    /// Keeps retrying every 15 s until a rating arrives. Invoke finds this private method by name.
    /// </summary>
    private void GetUserRating()
	{
        Managers.Instance.HttpWrapper.GetRating((success, responce) =>
		{
            Debug.Log("GetRating success: " + success);
            if (success)
            {
                _userRating = responce;
                _userRatingReceived = true;
            }
            else
            {
                CancelInvoke("GetUserRating");
                Invoke("GetUserRating", 15f);
            }
        }, null);
	}

    /// <summary>
    /// Fetches the final results once and chooses a panel in this order. A room game shows the room
    /// list. A first promotion game shows the promo start panel. A league change shows the promo
    /// win panel when the league rose, or the plain podium otherwise. A division change shows the
    /// win panel when the division number fell. An ongoing promotion may show the promo lose panel.
    /// Everything else shows the plain podium.
    /// </summary>
    public void GetPodium()
	{
		if (_podiumRequested)
			return;
		_podiumRequested = true;
        string uid = _position_player[_position].UserItem.Uid;
        Managers.Instance.HttpWrapper.GetPodium(_gameId, uid, (success, podium) =>
		{
			if (success)
			{
                Debug.Log("Get podium responce value: " + podium.ToString(string.Empty));
                Debug.Log("Get podium GameType: " + podium.Game.GameType);
                // Renders the shareable score list in the background while the podium is being
                // filled.
                StartCoroutine(SetScoreList(_rules, _short, _gameleader, _gameId, _userList, podium.ScoreList)); 
                Podium.SetInfo(uid, _position, _userList, podium, _userRating);

                if (podium.Game.GameType == GameType.room_game)
                {
                    Podium.ShowRooms();
                    return;
                }
                bool promo = false;
                bool deflation = false;
                
                foreach (var podiumItem in podium.Podium)
                {
                    if (podiumItem.Uid.Equals(uid))
                    {
                        if (podiumItem.PromoDTO.PromoGame && podiumItem.PromoDTO.PromoHistory.Count == 0)
                        {
                            PodiumPromoStart.SetInfoStart(uid, _position, _userList, podium);
                            PodiumPromoStart.Show();
                            return;
                        }
                        promo = podiumItem.PromoDTO.PromoGame;
                        deflation = podiumItem.PromoDTO.DeflationGame;
                    }
                }

                bool isWin = podium.Result[_position] == 1;
                // Defaults used only for showPromoLine, before the real values are read below. The
                // line shows unless the stored rating is league newbie, division 5.
                JLeague league = JLeague.newbie;
                int division = 5;
				PromoInfo promoItem = new PromoInfo();
				bool showPromoLine = _userRating.League != league || _userRating.Division != division;
                ScoreListView.SetPodium(podium.Result, isWin, promo, deflation, showPromoLine);
                ScoreListViewShare.SetPodium(podium.Result, false, false, false, false);

				foreach (var podiumItem in podium.Podium)
				{
					if (podiumItem.Uid.Equals(uid))
					{
						league = podiumItem.League;
						division = podiumItem.Division;
						promoItem = podiumItem.PromoDTO;
					}
				}
                if (_userRating.League != league)
                {
                    if (league > _userRating.League)
                    {
                        PodiumPromoWin.SetInfoWin(uid, _position, _userList, podium);
                        PodiumPromoWin.Show();
                    }
                    else
                    {
                        Podium.Show();
                    }
                    return;
                }
                if (_userRating.Division != division)
                {
					if (division < _userRating.Division)
					{
                        PodiumPromoWin.SetInfoWin(uid, _position, _userList, podium);
                        PodiumPromoWin.Show();
                    }
					else
					{
                        Podium.Show();
					}
                    return;
                }
                // Adds this game's result to the stored promotion record. PromoHistory grows only
                // up to PromoTotal entries.
                if (_userRating.PromoDTO.PromoGame)
                {
                    //addResult
                    PromoInfo promoInfo = _userRating.PromoDTO;
                    if (!isWin)
                    {
                        promoInfo.PromoLoose++;
                        if (promoInfo.PromoHistory.Count < promoInfo.PromoTotal)
                            promoInfo.PromoHistory.Add(0);
                    }
                    else
                    {
                        promoInfo.PromoWin++;
                        if (promoInfo.PromoHistory.Count < promoInfo.PromoTotal)
                            promoInfo.PromoHistory.Add(1);
                    }
                    // The lose panel appears once losses reach 2 of 3 or 3 of 5 and the server no
                    // longer marks the player as in a promotion.
                    if (promoInfo.PromoTotal == 3 && promoInfo.PromoLoose >= 2 && !promoItem.PromoGame)
                    {
                        PodiumPromoLose.SetInfoLose(_position_player[_position].UserItem, promoInfo);
                        PodiumPromoLose.Show();
                        return;
                    }
                    if (promoInfo.PromoTotal == 5 && promoInfo.PromoLoose >= 3 && !promoItem.PromoGame)
                    {
                        PodiumPromoLose.SetInfoLose(_position_player[_position].UserItem, promoInfo);
                        PodiumPromoLose.Show();
                        return;
                    }
                }
                Podium.Show();

                return;
            }
            // Reached only on failure. Clearing the flag lets a later call try again.
            _podiumRequested = false;
        });
    }

    /// <summary>
    /// Turns on the share camera and list for one frame, fills the share score view after the frame
    /// ends, and then turns both off again.
    /// </summary>
    public IEnumerator SetScoreList(GameRules rules, bool shortGame, int gameLeader, string gameId, List<UserItem> userList, List<ScoreLine> rawScoreLines) {
        CameraShareGO.SetActive(true);
        ListShareGO.SetActive(true);
        yield return new WaitForEndOfFrame();
        ScoreListViewShare.SetState(rules, shortGame, gameLeader, gameId, userList, rawScoreLines);
        CameraShareGO.SetActive(false);
        ListShareGO.SetActive(false);
    }

    public void FinishGame(int place)
    {
        Debug.Log("Finish Game");
        // Builds a score list for the local seat finishing in the given place, then shows the
        // podium once the server accepts it.
        string precalculatedScoreList = GameHelper.GetPrecalculatedScoreList(_position, place);

        Managers.Instance.HttpWrapper.FinishGame(_gameId, precalculatedScoreList, (success, responce) =>
        {
            if(success)
            {
                GetPodium();
            }
        });
    }

    #endregion
    #region api server user transactions

    #endregion
    #region other

    public void ExitToMainMenu()
    {
        // Unsubscribes from the game and user channels before the scene is unloaded.
        Unsubscribe();
        SceneManager.LoadScene("main menu");
    }
    public void RebulidMainHand()
	{
        _position_player[_position].Hand.RebulidCards(true);
	}

    public void OpenJokerOptionPanel(CardValue cardValue) {
        // With no cards on the table the joker is leading, so the first-lead panel opens without a
        // name. Otherwise the follow panel opens with the local player's name.
        if (CardsOnTable.CardsCount == 0)
        {
            SelectJokerOptionPanelFirst.Show(cardValue, null);
        }
        else
        {
            SelectJokerOptionPanel.Show(cardValue, _position_player[_position].UserItem.ScreenName);
        }
    }

    public void GrabDistributedCards(CardSuit trumpSuit)
    {
        Debug.Log("JG GrabDistributedCards");
        // Every seat collects its dealt cards. GetPlayer throws if the seat map has not been
        // built.
        for (int i = 1; i <= GameConstants.PlayersCount; i++)
        {
            Instance.GetPlayer(i).Hand.GrabDistributedCards(trumpSuit);
        }
    }

    public void GrabDistributedCards(int dealer, CardSuit trumpSuit)
    {
        Debug.Log("JG GrabDistributedCards 2");
        // Only the seat after the dealer collects cards, wrapped into 1..PlayersCount.
        int nextPos = dealer + 1; 
        nextPos = (nextPos - 1) % GameConstants.PlayersCount + 1;
        
        _position_player[nextPos].Hand.GrabDistributedCards(trumpSuit);
    }

    /// <summary>
    /// Once the first part of a split deal is done, the seat after the dealer is marked as choosing
    /// trump. The pick panel opens only if that seat is the local player.
    /// </summary>
    public void DistributionSplitDone(int dealer, CardSuit trumpSuit)
    {
        int tsPos = dealer + 1;
        tsPos = (tsPos - 1) % GameConstants.PlayersCount + 1;

        _position_player[tsPos].GoPickSuit();
        StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/SuitOrder"), _position_player[tsPos].UserItem.ScreenName));

        if (tsPos == _position)
        {
            PickTrumpSuitPanel.Show();
        }
    }

    void OnDestroy()
    {
        // A copy that destroyed itself in Awake never ran Init.
        if (_interface != null)
            _interface.Terminate();
    }

    /// <summary>
    /// A pause marks the game as updating, so events are dropped while the app is in the
    /// background. On resume a full snapshot is requested.
    /// </summary>
    void OnApplicationPause(bool pauseStatus)
    {
        //Обновление игры в случае старта
        if (pauseStatus)
        {
            _updating = true;
        }
        else
        {
            GetUpdateGame();
        }
    }
    #endregion

    #endregion

}
