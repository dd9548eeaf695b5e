/*
 * Fills in and animates the end-of-game results screen. SetInfo chooses by game type: a rating
 * game gets place blocks, the league label, a points breakdown, medals and saved ladder state, and
 * a room game gets chip changes and medals. Show and ShowPromo play an animation and, two seconds
 * later, call InstantiateLadder by name. That call goes on only if InitLadder has already stored
 * the player's league and division, so SetInfo must run within that delay. It then fetches the
 * division list, builds rows around the player and starts a coroutine that scrolls to the player's
 * row.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using I2.Loc;
using System.IO;
using System.Collections.Generic;
using System.Collections;

public class PodiumView : MonoBehaviour {
	public Animation Animation;
	public Image ResultImage;
	public Sprite VictoryLabel;
	public Sprite FailLabel;
	public TextMeshProUGUI PlaceLabel;
	/// <summary>
	/// The per-place arrays below are indexed by finishing place minus one, so the place-1 winner
	/// uses index 0.
	/// </summary>
	public GameObject[] RegularBlocks;
	public GameObject[] PromoBlocks;
	public GameObject[] JumpBlocks;
	public TextMeshProUGUI[] RegularNames;
	public TextMeshProUGUI[] RegularPointsChanges;
	public TextMeshProUGUI[] RegularPointsChangesMainPlayer;
	public TextMeshProUGUI[] PromoNames;
	public PromoSeriesView[] PromoViews;
	public TextMeshProUGUI[] RoomNames;
	public TextMeshProUGUI[] RoomChipsChanges;
	public TextMeshProUGUI[] JumpNames;
	public Image[] JumpLeagues;
	public Image[] JumpArrows;
	public TextMeshProUGUI[] JumpLeagueNames;
	public Sprite ArrowUp;
	public Sprite ArrowDown;
	public Image LeagueMark;
	public TextMeshProUGUI LeagueLabel;
	public GameObject DetalizationUsual;
	public GameObject DetalizationPromo;
	public GameObject DetalizationDeflation;
	public TextMeshProUGUI PointsWinnerLabel;
	public TextMeshProUGUI PointsWinnerValue;
	public TextMeshProUGUI PointsBonusValue;
	public TextMeshProUGUI PointsBoosterValue;
	public TextMeshProUGUI PointsTotalValue;
	public TextMeshProUGUI CoinsTotalValue;
	public GameObject AchivmentPrefab;
	public RectTransform AchivmentsRoot;
	public RectTransform AchivmentsRoomRoot;
	public AchivmentDescription AchivmentDescription;
	public SpriteDictionary FlagsDict;
	public SpriteDictionary LeaguesDict;
	public Animator MenuAnimator;
	public ScoreView ScoreView;
	public ChatView ChatView;
	public UserMissedBlock UserMissedBlock;
	public GameObject SavePodiumButtonDebug;
	public GameObject LadderItemPrefab;
	public RectTransform LadderRoot;
	public UnityEngine.UI.ScrollRect LadderScroll;
	/// <summary>
	/// Set only by InitLadder. InstantiateLadder does nothing until it is true.
	/// </summary>
	private bool _ladderInitiated = false;
	/// <summary>
	/// These four fields hold what InitLadder captured, so the delayed ladder load can use them
	/// after SetInfo has returned.
	/// </summary>
	private string _laddelUid;
	private JLeague _ladderLeague;
	private int _ladderDivision;
	private int _oldPosition;
	private int _oldDivision;
	/// <summary>
	/// These three colours are used for positive, negative and zero values. Green and red are the
	/// same colours as the hex strings #09CF4E and #FC9999 in the jump labels.
	/// </summary>
	private Color _greenColor = new Color(0.03529412f, 0.8117647f, 0.30588236f);
	private Color _redColor = new Color(0.9882353f, 0.6f, 0.6f);
	private Color _greyColor = new Color(0.5882353f, 0.5882353f, 0.5882353f);
	/// <summary>
	/// These two fields are written by InstantiateLadder and read by ProcessFocusOnMain. They hold
	/// the number of rows built and the player's row index among them.
	/// </summary>
	private int _count;
	private int _position;
	/// <summary>
	/// Kept only so SavePodiumDebug can write them out.
	/// </summary>
	private PodiumDTO _podiumDebugForSave;
	private UserRating _userRatingBeforeDebugForSave;

	/// <summary>
	/// The ladder is loaded through Invoke with a method name string, so renaming InstantiateLadder
	/// would silently stop the ladder from loading.
	/// </summary>
	public void Show() {
		MenuAnimator.SetTrigger("hide immediately");
		ScoreView.HideImmediately();
		ChatView.HideImmediately();
		UserMissedBlock.HideImmediately();
		Animation.Play("podium show");
		Invoke("InstantiateLadder", 2f);
	}

	/// <summary>
	/// Unlike Show, this method leaves the menu, score, chat and missed-user views as they are.
	/// </summary>
	public void ShowPromo() {
		Animation.Play("podium show promo win");
		Invoke("InstantiateLadder", 2f);
	}

	/// <summary>
	/// No ladder is scheduled, because room games never call InitLadder.
	/// </summary>
	public void ShowRooms() {
		MenuAnimator.SetTrigger("hide immediately");
		ScoreView.HideImmediately();
		ChatView.HideImmediately();
		UserMissedBlock.HideImmediately();
		Animation.Play("podium show rooms");
	}

	public void PlayShowScore() {
		Animation.Play("podium show score list");
	}

	public void PlayHideScore() {
		Animation.Play("podium hide score list");
	}

	/// <summary>
	/// Any other game type only stores the debug copies.
	/// </summary>
	public void SetInfo(string uid, int positionOnTable, List<UserItem> users, PodiumDTO podium, UserRating userRatingBefore) {
		_podiumDebugForSave = podium;
		_userRatingBeforeDebugForSave = userRatingBefore;
		if (podium.Game.GameType == GameType.rating_game) {
			SetRatingPodium(podium, uid, positionOnTable, users);
			SetLadder(uid, podium, userRatingBefore.DivisionPosition, userRatingBefore);
			SetDetalization(podium, positionOnTable, uid, userRatingBefore.Group);
			SetAchivments(podium, userRatingBefore, podium.Game.GameType);
		}
		if (podium.Game.GameType == GameType.room_game) {
			SetRoomPodium(podium, uid, positionOnTable, users);
			SetAchivments(podium, userRatingBefore, podium.Game.GameType);
		}
	}

	public void Exit() {
	}

	/// <summary>
	/// Loops over table seats 1 to PlayersCount, and podium.Result[seat] gives that seat's
	/// finishing place. The user is the last item whose Position equals the seat, or an empty
	/// UserItem if there is none. The podium entry is the one with the same Uid. The main player
	/// gets a promo block, a league/division jump block or a highlighted points block. Every other
	/// seat gets a plain points block.
	/// </summary>
	void SetRatingPodium(PodiumDTO podium, string uidOfMainPlayer, int positionOnTableOfMainPlayer, List<UserItem> users) {
		int positionOfMainPlayer = podium.GetPodiumPosition(positionOnTableOfMainPlayer);
		ResultImage.sprite = positionOfMainPlayer == 1 ? VictoryLabel : FailLabel;
		ResultImage.SetNativeSize();
		PlaceLabel.text = LocalizationManager.GetTermTranslation("GamePlay/Podium/PlaceDescription/" + podium.Result[positionOnTableOfMainPlayer]);
		for (int i = 1; i <= GameConstants.PlayersCount; i++) {
			float totalChange = 0;
			int placePosition = podium.Result[i];
			var user = new UserItem();
			foreach (var item in users)
			{
				if (item.Position == i)
					user = item;
			}
			var podiumUser = new PodiumItem();
			foreach (var item in podium.Podium)
			{
				if (item.Uid.Equals(user.Uid))
				{
					totalChange = podium.GetTotalRatingChange(item.Uid);
					podiumUser = item;
				}
			}
			bool mainPlayer = i == positionOnTableOfMainPlayer;
			if (mainPlayer)
			{
				if (podiumUser.PromoDTO.PromoGame)
				{
					PromoBlocks[placePosition - 1].SetActive(true);
					PromoNames[placePosition - 1].text = user.ScreenName;
					PromoViews[placePosition - 1].Set(podiumUser.PromoDTO, podiumUser.League, podiumUser.Division);
				}
				else
				{ 
				// A higher league number is shown as a rise. For divisions it is the reverse:
				// going from division 3 to division 2 gives a delta of -1, a green colour and the
				// up arrow.
				int leagueDelta = podiumUser.League - user.League;
			int divisionDelta = podiumUser.Division - user.Division;
			string defautLeagueName = LocalizationManager.GetTermTranslation("Common/Leagues/" + podiumUser.League);
			string defautDivisionName = LocalizationManager.GetTermTranslation("Common/Division");
			if (leagueDelta != 0 || divisionDelta != 0) {
			    JumpBlocks[placePosition - 1].SetActive(true);
				JumpNames[placePosition - 1].text = user.ScreenName;
				JumpLeagues[placePosition - 1].sprite = LeaguesDict.GetSprite("league mark " + podiumUser.League);
				if (leagueDelta != 0) {
					// When the league changes, the whole label is coloured. When only the division
					// changes, only the division part is coloured.
					JumpLeagueNames[placePosition - 1].text = string.Format("<color {0}>{1}, {2} {3}</color>",
				            leagueDelta > 0 ? "#09CF4E" : "#FC9999", defautLeagueName, defautDivisionName.ToLower(), podiumUser.Division);
					JumpArrows[placePosition - 1].sprite = leagueDelta > 0 ? ArrowUp : ArrowDown;
				} else if (divisionDelta != 0) {
					JumpLeagueNames[placePosition - 1].text = string.Format("{0}, <color {1}>{2} {3}</color>", 
				            defautLeagueName, divisionDelta < 0 ? "#09CF4E" : "#FC9999", defautDivisionName.ToLower(), podiumUser.Division);
					JumpArrows[placePosition - 1].sprite = divisionDelta < 0 ? ArrowUp : ArrowDown;
				}
			} else {
				RegularBlocks[placePosition - 1].SetActive(true);
				RegularNames[placePosition - 1].text = user.ScreenName;
				RegularPointsChanges[placePosition - 1].gameObject.SetActive(false);
					RegularPointsChangesMainPlayer[placePosition - 1].gameObject.SetActive(true);
				RegularPointsChangesMainPlayer[placePosition - 1].text = ValueToString(Mathf.RoundToInt(totalChange));
				RegularPointsChangesMainPlayer[placePosition - 1].color = ValueColor(Mathf.RoundToInt(totalChange));
					}
						}
			}
			else {
				RegularBlocks[placePosition - 1].SetActive(true);
				RegularNames[placePosition - 1].text = user.ScreenName;
				RegularPointsChanges[placePosition - 1].gameObject.SetActive(true);
				RegularPointsChangesMainPlayer[placePosition - 1].gameObject.SetActive(false);
				RegularPointsChanges[placePosition - 1].text = ValueToString(Mathf.RoundToInt(totalChange));
				RegularPointsChanges[placePosition - 1].color = ValueColor(Mathf.RoundToInt(totalChange));
			}
		}
	}

	/// <summary>
	/// Same seat-to-place mapping as SetRatingPodium, but each place shows only a chip change.
	/// </summary>
	void SetRoomPodium(PodiumDTO podium, string uidOfMainPlayer, int positionOnTableOfMainPlayer, List<UserItem> users) {
		int positionOfMainPlayer = podium.GetPodiumPosition(positionOnTableOfMainPlayer);
		ResultImage.sprite = positionOfMainPlayer == 1 ? VictoryLabel : FailLabel;
		ResultImage.SetNativeSize();
		PlaceLabel.text = LocalizationManager.GetTermTranslation("GamePlay/Podium/PlaceDescription/" + podium.Result[positionOnTableOfMainPlayer]);
		for (int i = 1; i <= GameConstants.PlayersCount; i++) {
			int placePosition = podium.Result[i];
			var user = new UserItem();
			foreach (var item in users)
			{
				if (item.Position == i)
					user = item;
			}
			// Integer division truncates toward zero. With a bid of 100 the winner gets +75 and
			// the others -25. With a bid of 10 they get +7 and -2.
			int changes = placePosition == 1 ? podium.Game.Bid * 3 / 4 : -podium.Game.Bid / 4;
			RoomNames[placePosition - 1].text = user.ScreenName;
			RoomChipsChanges[placePosition - 1].text = ValueToString(changes);
			RoomChipsChanges[placePosition - 1].color = ValueColor(changes);
		}
	}

	/// <summary>
	/// The label shows the league and division from the podium, which are the values after the
	/// game. The division position and division from before the game go to InitLadder so the ladder
	/// rows can compare against them.
	/// </summary>
	void SetLadder(string uid, PodiumDTO podium, int oldPlace, UserRating userRatingBefore) {
		var league = podium.GetPlayerLeague(uid);
		var division = podium.GetPlayerDivision(uid);
		LeagueMark.sprite = LeaguesDict.GetSprite("league mark " + league);
		string leagueTerm = LocalizationManager.GetTermTranslation("Common/Leagues/" + league);
		string divisionTerm = LocalizationManager.GetTermTranslation("Common/Division");
		LeagueLabel.text = string.Format("{0}, {1} {2}", leagueTerm, divisionTerm, division);
		InitLadder(uid, podium, userRatingBefore.DivisionPosition, userRatingBefore.Division);
	}

	/// <summary>
	/// SetInfo must have run first, because the stored DTOs are null before that. The timestamp
	/// uses hyphens instead of colons so it works in a file name. The "0" and "1" prefixes keep the
	/// rating-before file ahead of the podium file when sorted by name.
	/// </summary>
	public void SavePodiumDebug()
	{
		string podiumString =  _podiumDebugForSave.ToString(string.Empty);
		string beforeRatingString = _userRatingBeforeDebugForSave.ToString(string.Empty);
		string time = DateTime.Now.ToString("yyyy-MM-dd--HH-mm-ss");
		string beforeRatingFileName = "/" + time + " 0 rating before " + JokerGame.Instance.GameId + ".txt";
		string podiumFileName = "/" + time + " 1 podium for " + JokerGame.Instance.GameId + ".txt";
		File.WriteAllText(Application.persistentDataPath + beforeRatingFileName, beforeRatingString);
		File.WriteAllText(Application.persistentDataPath + podiumFileName, podiumString);
		if (SavePodiumButtonDebug != null)
		{
			SavePodiumButtonDebug.SetActive(false);
		}
	}

	/// <summary>
	/// Picks a detail panel and splits the player's rating change into lines. If both promo and
	/// deflation flags are set, deflation wins because its branch runs last.
	/// </summary>
	void SetDetalization(PodiumDTO podium, int positionOnTable, string uid, ProfileType group)
	{
		var podiumItem = podium.GetPodiumItem(uid);
		if (podiumItem.PromoDTO.PromoGame || podiumItem.PromoDTO.DeflationGame)
		{
			if(podiumItem.PromoDTO.PromoGame)
			{ 
			DetalizationUsual.SetActive(false);
			DetalizationPromo.SetActive(true);
			DetalizationDeflation.SetActive(false);
			}

			if (podiumItem.PromoDTO.DeflationGame)
			{
				DetalizationUsual.SetActive(false);
				DetalizationPromo.SetActive(false);
				DetalizationDeflation.SetActive(true);
			}
		}
			else
			{
			    DetalizationUsual.SetActive(true);
			    DetalizationPromo.SetActive(false);
			    DetalizationDeflation.SetActive(false);
			}
		int positionOfMainPlayer = podium.GetPodiumPosition(positionOnTable);
		// Each part is read by category and subtype, then rounded on its own.
		int gameChanges = Mathf.RoundToInt(podium.GetRatingChange(uid, "game", "0"));
		int deflatePointsWin = Mathf.RoundToInt(podium.GetRatingChange(uid, "deflate", "win"));
		int promoPointsChange = Mathf.RoundToInt(podium.GetRatingChange(uid, "promo", "win"));
		int winBonusChanges = Mathf.RoundToInt(podium.GetRatingChange(uid, "bonus", "winner"));
		int inSeriesChanges = Mathf.RoundToInt(podium.GetRatingChange(uid, "protect", null));
		int vipChanges = Mathf.RoundToInt(podium.GetRatingChange(uid, "bonus", "vip"));
		// The bonus line excludes the winner and VIP bonuses. The VIP bonus is moved to the
		// booster line instead. For example, bonus 30, winner 10, VIP 5 and booster 20 show as
		// bonus 15 and booster 25.
		int otherBonusChanges = Mathf.RoundToInt(podium.GetRatingChange(uid, "bonus", null)) - winBonusChanges - vipChanges;
		int booserrChanges = Mathf.RoundToInt(podium.GetRatingChange(uid, "booster", null)) + vipChanges;
		float totalChanges = podium.GetTotalRatingChange(uid);
		// With a bid of 200, the winner gets 150 coins, a VIP winner 230 and everyone else -50.
		// Any nonzero protect change sets the coins to 0.
		int coins = positionOfMainPlayer == 1 ? podium.Game.Bid * 3 / 4 : -podium.Game.Bid / 4;
		if (positionOfMainPlayer == 1 && group == ProfileType.vip) {
			coins = podium.Game.Bid * 115 / 100;
		}
		if (inSeriesChanges != 0)
			coins = 0;
		var bankPoints = podium.Hall.Points;
		var additionalPoints = UserProfileMenu.GetAdditionalPoints(bankPoints, totalChanges);
		// Extra points from the bank go onto the game line if it is nonzero, otherwise onto the
		// bonus line. In both cases they are also added to the total.
		if (additionalPoints != 0)
		{
			if (gameChanges != 0)
			{
				gameChanges += additionalPoints;
				totalChanges+=additionalPoints;
			}
			else
			{
				otherBonusChanges += additionalPoints;
				totalChanges += additionalPoints;
			}
		}
		int roundChangesTotal = Mathf.RoundToInt(totalChanges);
		PointsWinnerLabel.text = LocalizationManager.GetTermTranslation("GamePlay/Podium/PlaceLabel/" + positionOfMainPlayer);
		// The place line is the sum of the winner bonus, game, protect, deflate and promo parts.
		PointsWinnerValue.text = ValueToString(winBonusChanges + gameChanges + inSeriesChanges + deflatePointsWin + promoPointsChange);
		PointsWinnerValue.color = ValueColor(winBonusChanges + gameChanges + inSeriesChanges + deflatePointsWin + promoPointsChange);
		PointsBonusValue.text = ValueToString(otherBonusChanges);
		PointsBonusValue.color = ValueColor(otherBonusChanges);
		PointsBoosterValue.text = ValueToString(booserrChanges);
		PointsBoosterValue.color = ValueColor(booserrChanges);
		PointsTotalValue.text = ValueToString(roundChangesTotal);
		PointsTotalValue.color = ValueColor(roundChangesTotal);
		CoinsTotalValue.text = ValueToString(coins);
		CoinsTotalValue.color = ValueColor(coins);
	}

	/// <summary>
	/// Shows only the medals gained in this game: the podium's medals minus the medals held before
	/// it.
	/// </summary>
	void SetAchivments(PodiumDTO podium, UserRating userRatingBefore, GameType gameType) {
			var medals = UsersMedal.Subtract(podium.Medals, userRatingBefore.Medals);
		RectTransform achivmentsParent = AchivmentsRoot;
		if (gameType == GameType.room_game)
			achivmentsParent = AchivmentsRoomRoot;
		int count = achivmentsParent.childCount;
		// DestroyImmediate removes each child at once, so GetChild(0) reaches the next child each
		// time. A deferred Destroy would return the same child again.
		for (int i = 0; i < count; i++) {
				DestroyImmediate(achivmentsParent.GetChild(0).gameObject);
			}	
		if (medals.Count == 0) return;
		for (int k = 0; k < medals.Count; k++) {
					var achivmentObject = Instantiate(AchivmentPrefab);
					achivmentObject.SetActive(true);
				// SetParent keeps world placement by default, which changes local scale and depth
				// under the canvas. The next lines reset scale to one and z to zero.
				achivmentObject.transform.SetParent(achivmentsParent);
					achivmentObject.transform.localScale = Vector3.one;
				var localPos = achivmentObject.transform.localPosition;
				localPos.z = 0;
				achivmentObject.transform.localPosition = localPos;
					var achivment = achivmentObject.GetComponent<AchivmentView>();
				achivment.Set(medals[k], this.AchivmentDescription);
				} 
	}

	/// <summary>
	/// Called only from SetLadder. It stores the values that the delayed InstantiateLadder call
	/// needs.
	/// </summary>
	void InitLadder(string uid, PodiumDTO podium, int oldPlace, int oldDivision) {
			_laddelUid = uid;
			_ladderLeague = podium.GetPlayerLeague(uid);
			_ladderDivision = podium.GetPlayerDivision(uid);
			_oldPosition = oldPlace;
			_oldDivision = oldDivision;
			_ladderInitiated = true;
	}

	private void InstantiateLadder()
	{
		if (!_ladderInitiated)
		{
			return;
		}
		// The callback reads the stored fields when the response arrives. If the request fails, or
		// the list is empty, the ladder is left unchanged.
		Singleton<Managers>.Instance.HttpWrapper.GetHall(_ladderLeague.ToString(), _ladderDivision, (success, hallOfFameDTO) =>
		{
			if (success)
			{
				int itemCount = hallOfFameDTO.Items.Count;
				if (itemCount == 0)
				{
					return;
				}
				int startIndex = 0;
				int finishIndex = itemCount - 1;
				bool contains = false;
				for (int iter = 0; iter < itemCount; iter++)
				{
					if (hallOfFameDTO.Items[iter].Uid.Equals(_laddelUid))
					{
						// The window is up to five rows on each side of the player, clipped to the
						// list. With 30 items and the player at index 2, rows 0 to 7 are built and
						// _position becomes 2.
						startIndex = iter - 5;
						if (startIndex < 0)
						{
							startIndex = 0;
						}
						finishIndex = iter + 5;
						if (finishIndex >= itemCount)
						{
							finishIndex = itemCount - 1;
						}
						contains = true;
						break;
					}
				}
				if (!contains)
				{
					// If the player is not in the list, the first eleven rows are shown (indexes 0
					// to 10) and _position stays 0.
					startIndex = 0;
					finishIndex = 10;
					if (finishIndex >= itemCount)
					{
						finishIndex = itemCount - 1;
					}
				}
				// Rows of an earlier load are removed first, as the medals are.
				int rows = LadderRoot.childCount;
				for (int i = 0; i < rows; i++)
				{
					DestroyImmediate(LadderRoot.GetChild(0).gameObject);
				}
				_count = 0;
				_position = 0;
				for (int i = startIndex; i <= finishIndex; i++)
				{
					_count++;
					var ladder = Instantiate(LadderItemPrefab);
					ladder.SetActive(true);
					ladder.transform.SetParent(LadderRoot);
					ladder.transform.localScale = Vector3.one;
					var mainUser = hallOfFameDTO.Items[i].Uid.Equals(_laddelUid);
					if (mainUser)
					{
						_position = i - startIndex;
					}
					ladder.GetComponent<PodiumLadderItem>().Set(mainUser, hallOfFameDTO.Items[i], _oldPosition, _oldDivision);
					}
				StartCoroutine(ProcessFocusOnMain());
			}
		});
	}

	/// <summary>
	/// Waits until the end of the frame so the new rows have been laid out before scrolling. Each
	/// row is taken to be 51.5 units tall and the viewport 196.
	/// </summary>
	private IEnumerator ProcessFocusOnMain()
	{
		yield return new WaitForEndOfFrame();

			float contentHeight = 51.5f * _count;
			// This is the offset of the player's row centre from the content centre. It is divided
			// by half the scrollable range, mapped from -1..1 to 0..1, and then flipped, because a
			// normalized position of 1 is the top. With 11 rows and _position 5 the result is 0.5.
			// With _position 0 the raw value is about 1.19, which is clamped to 1 (the top).
			float locationPosition = 51.5f * (_position + 0.5f) - (contentHeight / 2);

			float viewportHeight = 196;

			float verticalNormalizedPosition = locationPosition / ((contentHeight / 2) - (viewportHeight / 2));
			verticalNormalizedPosition = (verticalNormalizedPosition + 1) / 2;
			Debug.Log("Leadder set verticalNormalizedPosition: " + verticalNormalizedPosition);
			LadderScroll.verticalNormalizedPosition = Mathf.Clamp01(1 - verticalNormalizedPosition);
	}

	/// <summary>
	/// Returns the colour for a signed value: green above zero, red below zero, grey for zero.
	/// </summary>
	Color ValueColor(int value)
	{
		if (value > 0)
		{
			return _greenColor;
		}
		if (value < 0)
		{
			return _redColor;
		}
		return _greyColor;
	}

	/// <summary>
	/// Zero is shown as "+0". Negative values keep their own minus sign.
	/// </summary>
	string ValueToString(int value)
	{
		if (value >= 0)
		{
			return "+" + value;
		}
		return value.ToString();
	}

}
