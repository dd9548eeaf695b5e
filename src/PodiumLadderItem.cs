/*
 * Fills one row of a division ladder from a HallOfFameItem: place, name, rounded points, flag and
 * background. Place movement is shown only for the main player. Green marks a move up or gained
 * points, red a move down or lost points, and grey unchanged points.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PodiumLadderItem : MonoBehaviour
{
	public TextMeshProUGUI DivisionPlace;
	public Image Background;
	public Sprite MainBackgroundSprite;
	public Sprite OtherBackgroundSprite;

	public TextMeshProUGUI PlaceChange;
	public Image PlaceChangeArrow;
	public Sprite PlaceChangeArrowUpSprite;
	public Sprite PlaceChangeArrowDownSprite;
	public TextMeshProUGUI ScreenName;
	public TextMeshProUGUI Points;
	
	public Image Country;
	public SpriteDictionary FlagsDict;

	private HallOfFameItem _item;

	private Color _greenColor = new Color(45 / 255.0f, 1.0f, 112 / 255.0f);
	private Color _redColor = new Color(1.0f, 45 / 255.0f, 45 / 255.0f);
	private Color _greyColor = new Color(150 / 255.0f, 150 / 255.0f, 150 / 255.0f);

	public void Set (bool isMainPlayer, HallOfFameItem item, int oldPlace, int oldDivision) {
		_item = item;
		DivisionPlace.text = item.DivisionPosition.ToString();
		Background.sprite = isMainPlayer ? MainBackgroundSprite : OtherBackgroundSprite;

		if (isMainPlayer) {
			// Smaller place numbers are better, so old minus new is positive when moving up.
			// Example: old 7 and new 4 give 3, shown as "3" in green with the up arrow. A division
			// change resets the value to 0, since places in different divisions are not compared.
			int placeChange = oldPlace - item.DivisionPosition;
			if (oldDivision != item.Division) {
				placeChange = 0;
			}

			if (placeChange == 0) {
				PlaceChange.gameObject.SetActive(false);
				PlaceChangeArrow.gameObject.SetActive(false);
			}
			else {
				PlaceChange.gameObject.SetActive(true);
				PlaceChangeArrow.gameObject.SetActive(true);

				PlaceChange.text = Mathf.Abs(placeChange).ToString();
				if (placeChange > 0) {
					PlaceChangeArrow.sprite = PlaceChangeArrowUpSprite;
					// Resizes the image to the arrow sprite's own size.
					PlaceChangeArrow.SetNativeSize();
					PlaceChange.color = _greenColor;
				}
				else {
					PlaceChangeArrow.sprite = PlaceChangeArrowDownSprite;
					PlaceChangeArrow.SetNativeSize();
					PlaceChange.color = _redColor;
				}
			}

		} else {
			PlaceChange.gameObject.SetActive(false);
			PlaceChangeArrow.gameObject.SetActive(false);
		}

		ScreenName.text = item.ScreenName;

		// Points are rounded to the nearest whole number for display, and their colour follows
		// only the sign of PointsChange.
		Points.text = Mathf.RoundToInt(item.Points).ToString();

		if (item.PointsChange == 0) {
			Points.color = _greyColor;
		}
		else if (item.PointsChange > 0) {
			Points.color = _greenColor;
		}
		else {
			Points.color = _redColor;
		}

		Country.sprite = FlagsDict.GetSprite(item.Country);
	}
}
