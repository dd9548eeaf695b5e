/*
 * Fills one hall-of-fame row from a HallOfFameItem: place, name and points. A points change
 * switches to a separate cell, and the row shows either a promo-series cell or the games, medals
 * and country cells. The item is cached so ShowProfile can open that user's profile popup.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Hall of fame item view
/// </summary>
public class HallOfFameItemView : MonoBehaviour
{
    public GameObject PointsCell;
    public GameObject PointsChangeCell;
    public GameObject GamesTotalCell;
    public GameObject MedalsCell;
    public GameObject CountryCell;
    public GameObject StatusCell;
    public GameObject PromoCell;

    public TextMeshProUGUI DivisionPlace;
    public TextMeshProUGUI ScreenName;
    public TextMeshProUGUI Points;
    public TextMeshProUGUI PointsWithPointsChange;
    public TextMeshProUGUI PointsChange;
    public TextMeshProUGUI GamesTotal;
    public TextMeshProUGUI Medals;
    public Image Country;
    public PromoSeriesView PromoSeriesView;

	public SpriteDictionary FlagsDict;

    private HallOfFameItem _item;

	/// <summary>
	/// Set item into list
	/// </summary>
	/// <param name="item">Item.</param>
	public void Set(HallOfFameItem item)
    {
        // Cache item
        _item = item;

        // Set user division place
        DivisionPlace.text = item.DivisionPosition.ToString();

        // Set user screen name
        ScreenName.text = item.ScreenName;

        // Exactly one of the two points cells is visible, and a zero change uses the plain cell.
        if(item.PointsChange == 0)
        {
            PointsCell.SetActive(true);
            PointsChangeCell.SetActive(false);

            // Set user points summary
            Points.text = Mathf.RoundToInt(item.Points).ToString();
        }
        else
        {
            PointsCell.SetActive(false);
            PointsChangeCell.SetActive(true);

            // Set user points summary with point change
            PointsWithPointsChange.text = Mathf.RoundToInt(item.Points).ToString();

            // Points and change are rounded to whole numbers. Gains get a plus sign inside one
            // color tag, losses keep their minus sign inside another; for example, -12.6 shows
            // "(-13)".
            if (item.PointsChange > 0)
            {
                PointsChange.text = string.Format("<color=#18FF00FF>(+{0})</color>", Mathf.RoundToInt(item.PointsChange));
            }
            else
            {
                PointsChange.text = string.Format("<color=#FF0000FF>({0})</color>", Mathf.RoundToInt(item.PointsChange));
            }
        }

        // During a promo series the regular stat cells are hidden and the promo view, given league
        // and division, takes their place.
        if (item.PromoDTO.PromoGame)
        {
            GamesTotalCell.SetActive(false);
            MedalsCell.SetActive(false);
            CountryCell.SetActive(false);
            StatusCell.SetActive(false);
            PromoCell.SetActive(true);

            PromoSeriesView.Set(item.PromoDTO, item.League, item.Division);
        }
        else
        {
            GamesTotalCell.SetActive(true);
            MedalsCell.SetActive(true);
            CountryCell.SetActive(true);
            StatusCell.SetActive(true);
            PromoCell.SetActive(false);

            // Set user games count
            GamesTotal.text = item.LeaguePlayed.ToString();

            // Set user acheive medals count
            Medals.text = item.Medals.ToString();

            // Set user country
            Country.sprite = FlagsDict.GetSprite(item.Country);
        }
    }

    /// <summary>
    /// Show user profile
    /// </summary>
    public void ShowProfile()
    {
        var args = new PopupProfileArgs();
        // Relies on Set having run first, since the uid comes from the cached item.
        args.uid = _item.Uid;

        PopupController.instance.ShowPopup(PopupType.OtherUserProfile, args);
    }
}
