/*
 * Runs a waiting screen for the game whose id is stored in preferences. On enable it subscribes to
 * that game's game and user channels, shows a random loading hint, and waits for the game channel
 * confirmation. After the confirmation it resets the player slots, polls the game state every 10
 * seconds, and listens for updates and the game start. An update fills the slots. A state past
 * None, or a start message, stops the polling and launches one of two loading screens after half a
 * second. _lounched lets only the first launch run.
 */
using SoundSwitch;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class RatingGameWaiting : MonoBehaviour
{
    public LoadingScreenLogic LoadingScreen;
    public LoadingScreenLogic LoadingScreenWithoutLoading;
    public TMPro.TextMeshProUGUI Hint;

    private string _currentGameId;
    public WaitingItem[] UserItemViews;
    /// <summary>
    /// Set by whichever launch method runs first and cleared on each enable, so one waiting session
    /// launches at most once.
    /// </summary>
    private bool _lounched;

    public int HintsCount = 6;

    private void OnEnable()
    {
        _currentGameId = Singleton<Managers>.Instance.Preferences.GameId;
        MenuWebInterface.SubscribeGameChannel(_currentGameId);
        MenuWebInterface.SubscribeUserChannel(_currentGameId);
        MenuWebInterface.ConfirmSubscriptionReceivedEvent += OnConfirmSubscriptionReceived;
        _lounched = false;

        // Random.Range with ints excludes the upper bound, so with HintsCount 6 the value of rnd
        // is 1 to 6, and the term suffixes start at 1.
        int rnd = UnityEngine.Random.Range(0, HintsCount) + 1;
        Hint.text = I2.Loc.LocalizationManager.GetTermTranslation("HintsAndPhrases/LoadingScreen/Hint" + rnd);
    }

    private void OnDisable()
    {
        // Only the handlers are detached here; leaving the channels and stopping the poll happen
        // in UnSubscribe.
        MenuWebInterface.ConfirmSubscriptionReceivedEvent -= OnConfirmSubscriptionReceived;
        MenuWebInterface.UpdateGameReceivedEvent -= OnUpdateGameReceived;
        MenuWebInterface.GameStartReceivedEvent -= OnGameStartReceived;
    }

    public void UnSubscribe()
    {
        MenuWebInterface.ConfirmSubscriptionReceivedEvent -= OnConfirmSubscriptionReceived;
        MenuWebInterface.UpdateGameReceivedEvent -= OnUpdateGameReceived;
        MenuWebInterface.GameStartReceivedEvent -= OnGameStartReceived;

        MenuWebInterface.UnsubscribeGameChannel(_currentGameId);
        MenuWebInterface.UnsubscribeUserChannel(_currentGameId);
        UpdateGameRepeating(false);
    }

    private void OnConfirmSubscriptionReceived(string channel, string gameId)
    {
        // Confirmations for any other channel name are ignored.
        if (channel.Equals("GameChannel"))
        {

            int cnt = UserItemViews.Length;
            for (int i = 0; i < cnt; i++)
            {
                UserItemViews[i].SetInitState();
            }

            // The zero delay sends the first state request at once, then one every 10 seconds; the
            // earlier schedule is cancelled first, so repeated confirmations keep a single poll.
            UpdateGameRepeating(true);
            // A repeated confirmation replaces the handlers instead of adding them again.
            MenuWebInterface.UpdateGameReceivedEvent -= OnUpdateGameReceived;
            MenuWebInterface.GameStartReceivedEvent -= OnGameStartReceived;
            MenuWebInterface.UpdateGameReceivedEvent += OnUpdateGameReceived;
            MenuWebInterface.GameStartReceivedEvent += OnGameStartReceived;
        }
    }

    private void OnUpdateGameReceived(UpdateGameDTO updateGame)
    {
        UnityEngine.Debug.Log("OnUpdateGameReceived. count: " + updateGame.UserList.Count);
        UnityEngine.Debug.Log("Prepare OnUpdateGameReceived: " + Time.realtimeSinceStartup);

        UpdateUserList(updateGame.UserList);

        // A state past None means the game is already running, so the screen without the loading
        // step is used.
        if (updateGame.GameState > GameState.None)
        {
            UpdateGameRepeating(false);
            // Invoke looks the method up by name, so the string must match the method name
            // exactly.
            Invoke("LounchGamePlayWithoutLoading", 0.5f);
        }
    }

    private void OnGameStartReceived()
    {
        UnityEngine.Debug.Log("Prepare OnGameStartReceived: " + Time.realtimeSinceStartup);
        UpdateGame();
        UpdateGameRepeating(false);
        Invoke("LounchLoadingScreen", 0.5f);
    }

    private void UpdateUserList(List<UserItem> userItems)
    {
        // Slots are filled in list order; for example, 3 users and 4 views give three full slots
        // and one empty slot, and users beyond the view count are not shown.
        int cnt = UserItemViews.Length;
        for (int i = 0; i < cnt; i++)
        {
            if (i<userItems.Count)
            {
                UserItemViews[i].SetFullState(userItems[i]);
            }
            else
            {
                UserItemViews[i].SetEmptyState();
            }
        }
    }

    /// <summary>
    /// CancelInvoke runs in both cases, so passing false stops polling and passing true restarts it
    /// from zero.
    /// </summary>
    private void UpdateGameRepeating(bool run)
    {
        CancelInvoke("UpdateGame");

        if (run)
        {
            InvokeRepeating("UpdateGame", 0.0f, 10.0f);
        }
    }

    private void UpdateGame()
    {
        MenuWebInterface.UpdateGame(_currentGameId);
    }

    private void LounchLoadingScreen()
    {
        // Both launch paths share this guard, so a start message and a state update arriving
        // together open only one screen.
        if (_lounched)
        {
            return;
        }
        _lounched = true;
        LoadingScreen.LounchLoading();
    }

    private void LounchGamePlayWithoutLoading()
    {
        if (_lounched)
        {
            return;
        }
        _lounched = true;
        LoadingScreenWithoutLoading.LounchLoading();
    }

}
