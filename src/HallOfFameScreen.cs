/*
 * Shows the hall-of-fame leaderboard for one league and division. On opening it fetches the user's
 * info, sets the progress slider from their points and loads their league and division. Each load
 * clears the list, requests that page, updates the league marks and division label, builds up to
 * 100 rows and, if the current user is among them, scrolls to that row after layout. _isBusy
 * allows one request at a time, and calls made while busy are dropped.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hall of fame screen
/// </summary>
public class HallOfFameScreen : MonoBehaviour
{
    public GameObject HallOfFameItemPrefab;
    public GameObject MainHallOfFameItemPrefab;

    public Slider ProgressSlider;
    public GameObject[] LeagueMarks;
    public TextMeshProUGUI DivisionLabel;
    public RectTransform ItemsRoot;
    public ScrollRect ScrollRect;
    public Scrollbar Scrollbar;

    private bool _isBusy;
    private int _count;
    private int _position;

    /// <summary>
    /// Starting values, used only until a server response replaces them.
    /// </summary>
    private int _currentLeague = 3;
    private int _currentDivision = 1;

    public void OnOpened()
    {
        SetProgress();
    }

    public void OnClosed()
    {
    }

    private void SetProgress()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;

        Clear();

        // The slider is zeroed while the request runs, so old progress is not shown.
        SetSlider(0);

        Singleton<Managers>.Instance.HttpWrapper.GetInfo((success, userInfo) => 
        {
            if (success)
            {
                // Cleared before calling Set, whose own busy check would otherwise reject the
                // call.
                _isBusy = false;

                SetSlider(userInfo.Points);

                Set((int) userInfo.League, userInfo.Division);
            }

            _isBusy = false;
        });
    }

    /// <summary>
    /// Get next division
    /// </summary>
    public void NextDivision()
    {
        // "Next" moves toward division 1 and does nothing at 1; PrevDivision moves up to division
        // 5 at most.
        int division = _currentDivision - 1;
        if (division > 0)
        {
            Set(_currentLeague, division);
        }
    }

    /// <summary>
    /// Get prev division
    /// </summary>
    public void PrevDivision()
    {
        int division = _currentDivision + 1;
        if (division < 6)
        {
            Set(_currentLeague, division);
        }
    }

    /// <summary>
    /// Change league
    /// </summary>
    /// <param name="league"></param>
    public void SetLeague(int league)
    {
        Set(league, 1);
    }

    private void Set(int league, int division)
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;

        Clear();

        // The league number is cast to JLeague and sent by its enum name.
        var jLeague = (JLeague) league;
        Singleton<Managers>.Instance.HttpWrapper.GetHall(jLeague.ToString(), division, (success, hallOfFameDTO) =>
        {
            if (success)
            {
                // Stores the league and division the server returned, which may differ from the
                // request, so later navigation starts from the page actually shown.
                _currentDivision = hallOfFameDTO.Division;
                _currentLeague = (int)hallOfFameDTO.League;
                SetLeague((int) hallOfFameDTO.League, hallOfFameDTO.Division);

                SetList(hallOfFameDTO);
            }

            _isBusy = false;
        });
    }

	/// <summary>
	/// Set league to UI
	/// </summary>
	/// <param name="league">league</param>
	/// <param name="division">division</param>
	private void SetLeague(int league, int division)
    {
        DivisionLabel.text = string.Format("{0}-й ДИВИЗИОН", division);

        for (int i = 0; i < LeagueMarks.Length; ++i)
        {
            LeagueMarks[i].SetActive(i == league);
        }
    }

	/// <summary>
	/// Set slider value based on points [0-4000]
	/// </summary>
	/// <param name="points"></param>
	private void SetSlider(float points)
    {
        // Example: 1000 points gives 0.25; negative points show an empty bar and anything above
        // 4000 a full one.
        var value = Mathf.Clamp(points, 0, 4000);
        ProgressSlider.value = value / 4000;
    }

	/// <summary>
	/// Set list of UI elements
	/// </summary>
	/// <param name="hallOfFameDTO"></param>
	private void SetList(HallOfFameDTO hallOfFameDTO)
    {
        // Rows are capped at 100 however many items the server returns.
        var count = hallOfFameDTO.Items.Count;
        if (count > 100)
        {
            count = 100;
        }

        var mainFound = false;
        var position = -1;

        for (var i = 0; i < count; i++)
        {
            // The current user's row is found by uid and built from the separate main prefab.
            var main = Singleton<Managers>.Instance.Preferences.UserProfile.Uid.Equals(hallOfFameDTO.Items[i].Uid);
            if (main)
            {
                mainFound = true;
                position = i;
            }
            
            var item = Instantiate(main ? MainHallOfFameItemPrefab : HallOfFameItemPrefab);
            item.SetActive(true);
            item.transform.SetParent(ItemsRoot);
            item.transform.localScale = Vector3.one;
            item.GetComponent<HallOfFameItemView>().Set(hallOfFameDTO.Items[i]);
        }

        if (mainFound)
        {
            StartCoroutine(ProcessFocusOnMain());

            // Stored for the coroutine, which reads them once the frame ends.
            _count = count;
            _position = position;
        }
    }

    private IEnumerator ProcessFocusOnMain()
    {
        yield return new WaitForEndOfFrame();

        // Uses 80-unit rows and a 528-unit viewport: the row centre relative to the content centre
        // is divided by half the scrollable height, then mapped from [-1,1] to [0,1]. Example, 100
        // rows with the user at position 10: ch 8000, lp 40+800-4000 = -3160, divided by 3736
        // gives about -0.846, mapped to 0.077, so the scrollbar is about 0.923, near the top.
        var ch = 80 * (float)(_count);
        var lp = 40 + 80 * (float)_position - ch / 2;
        var vh = 528;
        var verticalNormalizedPosition = lp / (ch / 2 - vh / 2);
        verticalNormalizedPosition = (verticalNormalizedPosition + 1) / 2;

        Debug.Log("ScoreList set verticalNormalizedPosition: " + verticalNormalizedPosition);

        Scrollbar.value = Mathf.Clamp01(1f - verticalNormalizedPosition);
    }

    private void FocusOnMain(int position, int count)
    {
        var ch = 80 * count;
        var lp = position * 80 - (float)ch / 2;
        var vh = 528;
        var verticalNormalizedPosition = lp / ((float)ch / 2 - vh / 2);
        verticalNormalizedPosition = (verticalNormalizedPosition + 1) / 2;

        Debug.Log("ScoreList set verticalNormalizedPosition: " + verticalNormalizedPosition);

        Scrollbar.value = Mathf.Clamp01(1f - verticalNormalizedPosition);
    }

    /// <summary>
    /// Clears this instance.
    /// </summary>
    private void Clear()
    {
        // Always removes child 0 with DestroyImmediate, so the child count drops at once and the
        // loop, bounded by the starting count, clears every row before new ones are added.
        var childCount = ItemsRoot.childCount;
        for (var i = 0; i < childCount; i++)
        {
            DestroyImmediate(ItemsRoot.GetChild(0).gameObject);
        }
    }
}
