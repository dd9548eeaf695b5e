/*
 * Drives the score list overlay. SetState must run first: it picks the short or normal sheet,
 * makes it the scroll content, builds the interpreter and fills the names and lines, and later
 * methods rely on those fields. Show and Hide switch animator flags and the GameLock object
 * together. SetPodium stores the win and game-type flags that decide which end-of-game buttons
 * ShowWithoutBlur shows. EatScore starts an in-app purchase whose callback asks the server to eat
 * the stored game.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScoreView : MonoBehaviour
{
    public Animator Animator;
    public ScrollRect ScrollRect;
    public RectTransform ViewPort;
    public ScoreSheet NormalSheet;
    public ScoreSheet ShortSheet;
    public GameObject GameLock;

    private ScoreSheet _currentSheet;
    private ScoreInterpreter _scoreInterpreter;

    public GameObject[] SaveScrenshotButton;
    public GameObject[] SaveScrenshotRealButton;
    public GameObject[] EatScoreButton;

    private string _gameId = string.Empty;
    private bool _isPromoGame = false;
    private bool _isDeflationGame = false;
    private bool _isJump = false;
    private bool _win;

    public void Show()
    {
        Singleton<Managers>.Instance.Audio.PlaySound("score list open");
        // Clears the flag that HideImmediately sets, then opens the list.
        Animator.SetBool("hide immediately", false);
        Animator.SetBool("open", true);

        GameLock.SetActive(true);

        // With no sheet yet, the scroll position is left unchanged.
        if (_currentSheet != null)
        {
            var lastScoreLineView = _currentSheet.GetLastScoreLineView();
            if (lastScoreLineView != null)
            {
                var contentHeight = 1130;
                var lineY = lastScoreLineView.transform.localPosition.y;
                var viewportHeight = 640;

                // The literals divide as integers: 1130/2 - 640/2 = 565 - 320 = 245. Dividing the
                // line's y by 245 gives a value in -1..1, which is then mapped to 0..1; for
                // example, y 0 gives 0.5 and y -245 gives 0, the bottom. Values outside the range
                // are clamped.
                var value = (lineY / (contentHeight / 2 - viewportHeight / 2));
                value = (value + 1) / 2;
                Debug.Log("ScoreList set verticalNormalizedPosition: " + value);
                ScrollRect.verticalNormalizedPosition = Mathf.Clamp01(value);
            }
            else
            {
                ScrollRect.verticalNormalizedPosition = 1;
            }
        }
    }

    public void ShowWithoutBlur()
    {
        Debug.Log("Score ShowWithoutBlur");

        Singleton<Managers>.Instance.Audio.PlaySound("score list open");
        Animator.SetBool("open without blur", true);

        GameLock.SetActive(true);

        // Deflation and jump games always show the screenshot buttons and hide the eat-score
        // buttons, whatever the win flag; other games defer to ShowEndOfGameButtons.
        if (_isDeflationGame || _isJump)
        {
            foreach (var button in SaveScrenshotButton)
            {
                button.SetActive(true);
            }

            foreach (var button in EatScoreButton)
            {
                button.SetActive(false);
            }
        }
        else
        {
            ShowEndOfGameButtons();
        }

        ScrollRect.verticalNormalizedPosition = 1;
    }

    public void Hide()
    {
        Singleton<Managers>.Instance.Audio.PlaySound("score list close");
        Animator.SetBool("open", false);

        GameLock.SetActive(false);
    }

    public void HideImmediately()
    {
        Animator.SetBool("hide immediately", true);

        GameLock.SetActive(false);
    }

    public void HideWithoutBlur()
    {
        Singleton<Managers>.Instance.Audio.PlaySound("score list close");
        Animator.SetBool("open without blur", false);

        GameLock.SetActive(false);
    }

    public void ShowEndOfGameButtons()
    {
        foreach (var button in SaveScrenshotButton)
        {
            button.SetActive(true);
        }

        foreach (var button in EatScoreButton)
        {
            // The eat-score buttons appear only when the game was not won.
            button.SetActive(!_win);
        }
    }

    public void HideEndOfGameButtons()
    {
        foreach (var button in SaveScrenshotButton)
        {
            button.SetActive(false);
        }

        foreach (var button in EatScoreButton)
        {
            button.SetActive(false);
        }
    }

    public void SaveToGalery()
    {
        if (_currentSheet == null)
        {
            return;
        }

        _currentSheet.TakeScreenshot();

        // Hides the SaveScrenshotRealButton array, which is separate from the SaveScrenshotButton
        // array that the show and hide methods toggle.
        foreach(var button in SaveScrenshotRealButton)
        {
            button.SetActive(false);
        }

        PopupController.instance.ShowPopup(PopupType.SaveScoreListSuccess);
    }

    public void EatScore()
    {
        // Without a game id from SetState, no purchase is started.
        if (string.IsNullOrEmpty(_gameId))
        {
            Debug.Log("Eat Game, gameid is empty");
            return;
        }

        Debug.Log("Try Eat Game, gameid: " + _gameId);

        // The handler is subscribed before the purchase starts, so the purchase event reaches
        // ProcessProductPurchased.
        Singleton<Managers>.Instance.InApp.SubscribeProductPurchasedEvent(ProcessProductPurchased);
        Singleton<Managers>.Instance.InApp.PurchaseConsumableProduct("eat_score", _gameId);
    }

    private void ProcessProductPurchased(string productId)
    {
        // Both product ids lead to the same server request for the stored _gameId. On failure the
        // request is only logged, and the popups stay as they were.
        if (productId.Equals("eat_score") || productId.Equals("recover_promo"))
        {
            Debug.Log("ScoreView ProcessProductPurchased: eat_score");
            Singleton<Managers>.Instance.HttpWrapper.EatGame(_gameId, (success, response) => {
                if(success)
                {
                    Debug.Log("Eat Game Success!!!");

                    PopupController.instance.HidePopup(PopupType.EatGameDescription);
                    PopupController.instance.ShowPopup(PopupType.EatGameSuccess);
                }
                else
                {
                    Debug.Log("Eat Game Fail (((");
                }
            });
        }
    }

    public void SetPodium(System.Collections.Generic.Dictionary<int, int> places, bool win = false, bool isPromoGame = false, bool isDeflationGame = false, bool isJump = false)
    {
        // The flags are stored even when no sheet exists yet, so they still apply to later calls
        // to ShowWithoutBlur.
        _isPromoGame = isPromoGame;
        _isDeflationGame = isDeflationGame;
        _win = win;
        _isJump = isJump;

        if (ViewPort != null)
        {
            // Moves the viewport down by 74 and shrinks it by 74 relative to its anchors.
            ViewPort.anchoredPosition = new Vector2(0, -74);
            ViewPort.sizeDelta = new Vector2(0, -74);
        }

        if (_currentSheet != null)
        {
            _currentSheet.SetPodium(places);
        }
    }

    public void ShowOrders(int gameLeader, System.Collections.Generic.Dictionary<int, int> orders)
    {
        if (_currentSheet != null)
        {
            _currentSheet.SetOrders(gameLeader, orders);
        }
    }

    public void SetState(GameRules rules, bool shortGame, int gameLeader, string gameId, System.Collections.Generic.List<UserItem> userList, System.Collections.Generic.List<ScoreLine> rawScoreLines)
    {
        Debug.Log("SetState shortGame: " + shortGame);

        _gameId = gameId;

        // Short games use two target scores and normal games use four; the chosen array goes to
        // the interpreter.
        var targetScores = shortGame ? new int[] { 3, 7 } : new int[] { 7, 11, 19, 23 };

        if (shortGame)
        {
            ShortSheet.gameObject.SetActive(true);
            NormalSheet.gameObject.SetActive(false);

            _currentSheet = ShortSheet;
            ScrollRect.content = _currentSheet.Container;
        }
        else
        {
            ShortSheet.gameObject.SetActive(false);
            NormalSheet.gameObject.SetActive(true);

            _currentSheet = NormalSheet;
            ScrollRect.content = _currentSheet.Container;
        }

        // All three rule sets currently build the same classic interpreter. A rules value outside
        // these cases keeps whichever interpreter was set before.
        switch (rules)
        {
            case GameRules.Classic:
                _scoreInterpreter = new ClassicScoreInterpreter(targetScores);
                break;
            case GameRules.Yard:
                _scoreInterpreter = new ClassicScoreInterpreter(targetScores);
                break;
            case GameRules.Negative:
                _scoreInterpreter = new ClassicScoreInterpreter(targetScores);
                break;
        }

        SetNames(gameLeader, gameId, userList);
        UpdateScoreListView(rawScoreLines);
    }

    private void SetNames(int gameLeader, string gameId, System.Collections.Generic.List<UserItem> userList)
    {
        _currentSheet.SetNames(gameLeader, gameId, userList);
    }

    public void UpdateScoreListView(System.Collections.Generic.List<ScoreLine> rawScoreLines)
    {
        // The raw lines go through the interpreter first, and the sheet only receives the
        // interpreted list.
        System.Collections.Generic.List<ScoreLine> scoreLinesViewModels = _scoreInterpreter.InterpreteScore(rawScoreLines);
        _currentSheet.UpdateScoreListView(scoreLinesViewModels);
    }

    public void SetDefaultState()
    {
        if (_currentSheet != null)
        {
            _currentSheet.Clean();
        }
    }
}
