/*
 * Runs the promotion screen shown over the podium. SetInfoStart, SetInfoWin or SetInfoLose fills
 * the texts and images for the given player. Show hides the menu, score, chat and missed-user
 * block at once and plays the show clip, and Continue plays the hide clip. Texts come from I2
 * localization terms formatted with the player's screen name.
 */
using UnityEngine;
using TMPro;
using UnityEngine.UI;

public class PodiumPromoWin : MonoBehaviour
{
	public Animation Animation;
	public AnimationClip ShowClip;
	public AnimationClip HideClip;

	public PodiumView Podium;
	public TextMeshProUGUI Congratulations;
	public Image LeagueMark;
	public TextMeshProUGUI LeagueName;
	public TextMeshProUGUI DivisionLabel;
	public PromoSeriesView PromoView;

	public SpriteDictionary LeaguesDict;

	public Image VictoryImage;
	public Sprite VictorySprite;
	public Sprite LoseSprite;

	public GameObject PromoViewLeague;
	public GameObject PromoViewDivision;

	public Animator MenuAnimator;
	public ScoreView ScoreView;
	public ChatView ChatView;
	public UserMissedBlock UserMissedBlock;
	public void SetInfoStart (string uid, int position, System.Collections.Generic.List<UserItem> users,  PodiumDTO podium)
	{
		// Result is indexed by seat position: 1 selects the victory sprite, and any other value
		// selects the lose sprite.
		int value = podium.Result [position];
		VictoryImage.sprite = (value == 1 ? VictorySprite : LoseSprite);
		VictoryImage.SetNativeSize ();

		foreach (PodiumItem item in podium.Podium) {
			if (item.Uid.Equals (uid)) {
                // A total of 3 selects the division view and 5 the league view; any other total
                // leaves both views and the text as they were.
                if (item.PromoDTO.PromoTotal == 3)
                {
                    PromoViewLeague.SetActive(false);
                    PromoViewDivision.SetActive(true);

                    Congratulations.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("GamePlay/Podium/PromoStartDivision"), item.ScreenName);
                }

                if (item.PromoDTO.PromoTotal == 5)
                {
                    PromoViewLeague.SetActive(true);
                    PromoViewDivision.SetActive(false);

                    Congratulations.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("GamePlay/Podium/PromoStartLeague"), item.ScreenName);
                }
			}
			
		}
	}
	
	public void SetInfoWin (string uid, int position, System.Collections.Generic.List<UserItem> users, PodiumDTO podium)
	{

		// Compares the seated user's data with the podium entry for uid. A league change sets the
		// league texts, and a division change sets them again afterwards, so when both differ the
		// division congratulation is the one shown.
		foreach (UserItem user in users) {
			if (user.Position == position) {
				foreach (PodiumItem item in podium.Podium) {
					if (item.Uid.Equals (uid)) {
						if (user.League != item.League) {
							Congratulations.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("GamePlay/Podium/PromoCongratulations"), user.ScreenName);
							
							LeagueMark.sprite = LeaguesDict.GetSprite ("league mark " + item.League);
							LeagueName.text = I2.Loc.LocalizationManager.GetTermTranslation("Common/Leagues/" + item.League);													
							// The label comes from a fixed format string with the division number,
							// not from a localization term.
							DivisionLabel.text = string.Format("{0}-й дивизион" , item.Division);
						}
						
						if (user.Division != item.Division) {
							Congratulations.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("GamePlay/Podium/PromoCongratulationsDivision"), user.ScreenName);
							
							LeagueMark.sprite = LeaguesDict.GetSprite ("league mark " + item.League);
							LeagueName.text = I2.Loc.LocalizationManager.GetTermTranslation("Common/Leagues/" + item.League);													
							DivisionLabel.text = string.Format("{0}-й дивизион", item.Division);
						}
					}
				}
			}
		
		}
	}
	
	public void SetInfoLose (UserItem user, PromoInfo promoDTO)
	{
		Congratulations.text = string.Format(I2.Loc.LocalizationManager.GetTermTranslation("GamePlay/Podium/PromoLose"), user.ScreenName);
		
		// PromoView gets the series info together with the user's current league and division.
		PromoView.Set (promoDTO, user.League, user.Division);
	}
	
	public void Show () {

		MenuAnimator.SetTrigger("hide immediately");
		ScoreView.HideImmediately();
		ChatView.HideImmediately();
		UserMissedBlock.HideImmediately();

		// Stopping first lets the clip be swapped and played from its start even if another clip
		// is running.
		Animation.Stop ();
		Animation.clip = ShowClip;
		Animation.Play ();
	}
	
	public void Continue () {
		Animation.Stop ();
		Animation.clip = HideClip;
		Animation.Play ();
	}
	
	public void ShowPodium () {
		Podium.ShowPromo ();
	}
}
