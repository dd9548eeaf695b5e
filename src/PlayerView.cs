/*
 * Drives one seat at the table: avatar, name, league frame and online lock from a UserItem, plus
 * the turn highlight, 20-second timer, trick panel and hand for each game phase. Phase calls come
 * in pairs: GoPickSuit, GoOrder or GoHit starts a turn with Backlight and Timer, and SetOrder or
 * SetHit ends it. SetHit also passes the played card to the hand. For non-local plays whose suit
 * is CardSuit.J, it posts status and balloon messages chosen by the card's Option.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using TMPro;
using UnityEngine.UI;
using I2.Loc;

public class PlayerView : MonoBehaviour
{	
	public Anchor Anchor;
	public SpriteNormalizer Avatar;
	public GameObject OfflineLock;
	public Image LeagueFrame;
	public TextMeshProUGUI ScreenNameText;
	public PlayerHand Hand;

	public FilledTimer Timer;
	public PlayerBacklight Backlight;
	public PlayerTrick Trick;
	public TouchAvatarPanel TouchAvatar;
	public BalloonOrderAnimator BalloonOrderAnimator;
	public BalloonPhraseAnimator BalloonPhraseAnimator;
	public BalloonSmileAnimator BalloonSmileAnimator;
	public GiftMessageAnimator GiftMessageAnimator;
	public GiftMessageAnimator IzdevkiMessageAnimator;
	public SpriteDictionary LeaguesDict;

	private UserItem _userItem;
	/// <summary>
	/// Set once the avatar request is sent, so later SetUserInfo calls don't load the avatar again.
	/// </summary>
	private bool _avatarLoaded = false;
	
	public UserItem UserItem {
		get {
			return _userItem;
		}
	}
	
	public void SetUserInfo (UserItem item)
	{
		// An empty Photo skips loading and leaves the flag unset, so a later call that has a photo
		// still loads it.
		if (!_avatarLoaded && !string.IsNullOrEmpty (item.Photo)) {
			Singleton<ImagesLoader>.Instance.LoadImg (Singleton<Managers>.Instance.Settings.HttpHost + item.Photo, Avatar, false);
			_avatarLoaded = true;
		}

		LeagueFrame.sprite = LeaguesDict.GetSprite("league frame " + item.League);
		// Names are cut to at most 9 characters, so "abcdefghijk" shows as "abcdefghi"; shorter
		// names are kept whole.
		ScreenNameText.text = item.ScreenName.Substring(0, item.ScreenName.Length >= 9 ? 9 : item.ScreenName.Length);

		SetOnline(item.Online);
		_userItem = item;

		// Init TouchAvatarPanel (player info panel)
		if (TouchAvatar != null) {
			TouchAvatar.Init(item.Position, item.Uid);
		}
	}
	
	public void SetOnline (bool value) {
		OfflineLock.SetActive(!value);
	}
	
	// **** beginning of visual methods
	
	public void GoPickSuit() {
		Backlight.Show();
		Timer.Run(new TimeSpan(0, 0, 20));
	}
	
	public void GoOrder() {
		Backlight.Show();
		Timer.Run(new TimeSpan(0, 0, 20));
		
		// -1 opens the trick panel with placeholders while the player chooses.
		Trick.SetTrick(-1, 0);
	}
	
	public void SetOrder(int order) {
		Backlight.Hide();
		Timer.Stop();
		
		// Taken is 0 here, which SetTrick shows as "-".
		Trick.SetTrick(order, 0);
	}
	
	public void GoHit(bool isMainPlayer, List<CardValue> tricksAvailable) {
		Backlight.Show();
		Timer.Run(new TimeSpan(0, 0, 20));
		
		// Only the main player's hand marks which cards may be played.
		if (isMainPlayer) {
			Hand.GoHit(tricksAvailable);
		}
	}

	/// <summary>
	/// trumSuit is compared only for the TakeMax option; callers that omit it compare against
	/// CardSuit.I. Passing local as true skips every message.
	/// </summary>
	public void SetHit(CardValue cardValue, CardSuit trumSuit = CardSuit.I, bool local = false) {
		Backlight.Hide();
		Timer.Stop();
		
		// Set card on hand and destination
		Hand.SetHit(cardValue, Anchor);


		// Show messages in StatusBar and PlayerView

		string cardSuitAscii = string.Empty;
		string cardSuitSprite = string.Empty;
		string cardSuitText = string.Empty;

		if (!local && cardValue.Suit == CardSuit.J) {
			switch (cardValue.Option) {

			case JokerOption.Play:
				JokerGame.Instance.StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/JokerOptionPlay"), UserItem.ScreenName));
				break;
				
			case JokerOption.PutUnder:
				JokerGame.Instance.StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/JokerOptionPutUnder"), UserItem.ScreenName));
				break;
				
			case JokerOption.Take:
				// Each suit is looked up in three localized forms: the ascii form for the status
				// bar, and the text and sprite forms for the balloon phrase.
				cardSuitAscii = LocalizationManager.GetTermTranslation("Common/Suit/Ascii/" + cardValue.OptionSuit);
				cardSuitSprite = LocalizationManager.GetTermTranslation("Common/Suit/Sprite/" + cardValue.OptionSuit);
				cardSuitText = LocalizationManager.GetTermTranslation("Common/Suit/Text/" + cardValue.OptionSuit);
				JokerGame.Instance.StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/JokerOptionTake"), UserItem.ScreenName, cardSuitAscii));
				ShowBalloonPhrase(null, string.Format(LocalizationManager.GetTermTranslation("StatusChatMessage/JokerOptionTake"), cardSuitText, cardSuitSprite));
				break;
				
			case JokerOption.TakeMax:
				cardSuitAscii = LocalizationManager.GetTermTranslation("Common/Suit/Ascii/" + cardValue.OptionSuit);
				cardSuitSprite = LocalizationManager.GetTermTranslation("Common/Suit/Sprite/" + cardValue.OptionSuit);
				cardSuitText = LocalizationManager.GetTermTranslation("Common/Suit/Text/" + cardValue.OptionSuit);
				JokerGame.Instance.StatusBar.AddMessage(string.Format(LocalizationManager.GetTermTranslation("StatusBar/JokerOptionTakeMax"), 
                                                                      UserItem.ScreenName, 
                                                                      cardSuitAscii));

                // When the chosen suit equals trumSuit, a separate phrase with no arguments is
                // used.
                string str = (cardValue.OptionSuit == trumSuit) ? string.Format(LocalizationManager.GetTermTranslation("StatusChatMessage/JokerOptionTakeMaxTrump")) : 
                    string.Format(LocalizationManager.GetTermTranslation("StatusChatMessage/JokerOptionTakeMax"), cardSuitText, cardSuitSprite);

                ShowBalloonPhrase(null, str);
				break;
			}
		}
	}
	
	// **** end of visual methods


	public void ShowBalloonOrder (int order) {
		BalloonOrderAnimator.Show(order);
	}

	public void ShowBalloonPhrase(string receiverName, string phrase) {
		BalloonPhraseAnimator.Show(receiverName, phrase);
	}
	
	public void ShowBalloonSmile(string codename) {
		BalloonSmileAnimator.Show(codename);
	}

	public void LaunchGiftMessage(string codename, Vector3 destination) {
		GiftMessageAnimator.LaunchMessage (codename, destination);
	}

	public void LaunchIzdevkiMessage(string codename, Vector3 destination) {
		IzdevkiMessageAnimator.LaunchMessage (codename, destination);
	}
	
	/// <summary>
	/// Resets the backlight, timer, trick panel, hand and order balloon; the hand returns its cards
	/// to the pool. The phrase and smile balloons and the gift animators are not reset here.
	/// </summary>
	public void SetDefaultState() {
		Backlight.SetDefaultState();
		Timer.Stop();
		Trick.SetDefaultState();
		Hand.SetDefaultState();
		BalloonOrderAnimator.SetDefaultState();
	}
}
