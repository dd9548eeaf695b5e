/*
 * Runs the menu's screen transitions by building DOTween sequences that slide RectTransforms along
 * X or Y, fade a blackout Image, and switch GameObjects on and off. Most transition methods return
 * at once while the shared _sequence is still playing. Otherwise they build one sub-sequence per
 * screen, insert each at time 0 so they run together, store the parent in _sequence and play it.
 * Durations are frame counts multiplied by _maxFrameToSec, and the easing curve is built in Start.
 * Entering the rooms waiting screen records the screen it came from, so RoomsWaitingToLeft can
 * bring that screen back.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class MenuAnimator : MonoBehaviour 
{
	public RectTransform SplashScreen;
	public RectTransform UserProfile;
	public RectTransform HallOfFame;
	public RectTransform Home;
	public RectTransform SelectGame;
	public RectTransform PrepareGame;
	public RectTransform RoomsList;
	public RectTransform RoomsCreate;
	public Image RoomsBlackout;
	public RectTransform RoomsWaiting;
	public RectTransform Top20;

	/// <summary>
	/// Width of UserProfile that stays on screen when it is parked at -WidhtInUnit +
	/// MiniProfileWidth; with a width of 1080 units it rests at x = -753.
	/// </summary>
	public float MiniProfileWidth = 327f;

	/// <summary>
	/// The most recent transition; the IsPlaying guards use it so a request made during a running
	/// transition is dropped, not queued.
	/// </summary>
	private Sequence _sequence;
	/// <summary>
	/// Length of one animation frame; every duration below is a frame count times this value.
	/// </summary>
	private float _maxFrameToSec = GameConstants.AnimationFrame1;
	private AnimationCurve _defaultCurve;

	/// <summary>
	/// Screen that RoomsWaiting was entered from; RoomsWaitingToLeft reactivates it, so one of the
	/// two entry methods must run first.
	/// </summary>
	private RectTransform _roomsLeftScreen;


	void Start()
	{
		// Keyframes (0,0) and (1,1) with zero tangents give a curve that starts and ends flat, so
		// every tween using it eases in and out.
		Keyframe key0 = new Keyframe(0, 0, 0 , 0);
		Keyframe key1 = new Keyframe(1, 1, 0 , 0);
		_defaultCurve = new AnimationCurve (key0, key1);
	}

	#region Splash screen public methods

	// 1. Show Splash Screen without animation 
	public void ShowSplashScreen()
	{
		// Places the splash at x = 0 with no tween; the _sequence guard is not checked here.
		SplashScreen.gameObject.SetActive (true);
		SplashScreen.anchoredPosition = Vector2.zero;
	}

	// after first login - show UserProfile
	// 2. Hide Splash Screen and show User profile screen
	public void HideSplashScreen()
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}

		Sequence SSsequence = DOTween.Sequence();
		float fromSplashPosX = 0; // 0
		float toSplashPosX = -CameraScaler.WidhtInUnit;
		SSsequence.AppendCallback( () => {
			SplashScreen.gameObject.SetActive(true);
		});
		SSsequence.Append(SplashScreen.DOAnchorPosX(fromSplashPosX, 0).From());
		SSsequence.Append(SplashScreen.DOAnchorPosX(toSplashPosX, 15.6f * _maxFrameToSec).SetEase(_defaultCurve));
		SSsequence.AppendCallback( () => {
			SplashScreen.gameObject.SetActive(false);
		});


		Sequence UPSequence = DOTween.Sequence();
		float fromUserPosX = 0;  // 0
		// The profile overshoots by 12 units and then settles back; with MiniProfileWidth 327 it
		// first reaches -W + 315 in 18 frames, then -W + 327 in 3.6 frames.
		float ufOffset = -12;	// finish offset - bounce back
		float toUserPosX = (-CameraScaler.WidhtInUnit + MiniProfileWidth);
		UPSequence.AppendCallback( () => {
			UserProfile.gameObject.SetActive (true);
		});
		UPSequence.Append(UserProfile.DOAnchorPosX(fromUserPosX, 0).From());
		UPSequence.Append(UserProfile.DOAnchorPosX(toUserPosX + ufOffset, 18 * _maxFrameToSec).SetEase(_defaultCurve));
		UPSequence.Append(UserProfile.DOAnchorPosX(toUserPosX, 3.6f * _maxFrameToSec).SetEase(_defaultCurve));

		_sequence = DOTween.Sequence();
		// Both sub-sequences start at 0, so the splash leaves while the profile enters; the whole
		// transition lasts 21.6 frames, the longer of 15.6 and 21.6.
		_sequence.Insert(0, SSsequence);
		_sequence.Insert(0, UPSequence);
		_sequence.SetAutoKill();
		_sequence.Play();
	}

	#endregion


	#region MainMenu public methods

	// Main menu to select game menu
	public void MainMenuToSelectGame()
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}

		Sequence HomeSequence = DOTween.Sequence();
		// Home slides left to the same mini-profile resting position, then is deactivated once
		// that 9-frame slide ends.
		float toPosX = -CameraScaler.WidhtInUnit + MiniProfileWidth;
		HomeSequence.Append(Home.DOAnchorPosX(toPosX, 9 * _maxFrameToSec).SetEase(_defaultCurve));
		HomeSequence.AppendCallback( () => {
			Home.gameObject.SetActive(false);
		});

		Sequence sgSequence = DOTween.Sequence();
		// SelectGame enters from a third of the screen width to the right; with W = 900 it slides
		// from 300 to 0 in 8 frames.
		float fromSelectGamePosX = CameraScaler.WidhtInUnit / 3;
		float toSelectGamePosX = 0;  // 0f
		sgSequence.AppendCallback( () => {
			SelectGame.gameObject.SetActive(true);
			// OnOpened is sent when SelectGame is activated, before it slides; DontRequireReceiver
			// means no error if no script handles it.
			SelectGame.SendMessage("OnOpened", SendMessageOptions.DontRequireReceiver);
		});
		sgSequence.Append(SelectGame.DOAnchorPosX(fromSelectGamePosX, 0).From());
		sgSequence.Append(SelectGame.DOAnchorPosX(toSelectGamePosX, 8 * _maxFrameToSec).SetEase(_defaultCurve));

		_sequence = DOTween.Sequence();
		_sequence.Insert(0, HomeSequence);
		_sequence.Insert(0, sgSequence);
		_sequence.SetAutoKill();
		_sequence.Play();
	}

	// SelectGame screen to Main menu screen
	public void SelectGameToMainMenu()
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}

		Sequence HomeSequence = DOTween.Sequence();
		float toPosX = 0;  // 0
		HomeSequence.AppendCallback( () => {
			Home.gameObject.SetActive(true);
		});
		HomeSequence.Append(Home.DOAnchorPosX(toPosX, 9 * _maxFrameToSec).SetEase(_defaultCurve));

		Sequence sgSequence = DOTween.Sequence();
		// Mirrors MainMenuToSelectGame with the same 9- and 8-frame durations; Home is activated
		// before it moves and SelectGame is deactivated after.
		float toSelectGamePosX = CameraScaler.WidhtInUnit / 3;
		sgSequence.Append(SelectGame.DOAnchorPosX(toSelectGamePosX, 8 * _maxFrameToSec).SetEase(_defaultCurve));
		sgSequence.AppendCallback( () => {
			SelectGame.gameObject.SetActive(false);
		});

		_sequence = DOTween.Sequence();
		_sequence.Insert(0, HomeSequence);
		_sequence.Insert(0, sgSequence);
		_sequence.SetAutoKill();
		_sequence.Play();
	}

	// Profile screen to HallOfFame screen
	public void ProfileToHallOfFame()
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}
		
		Sequence HOFsequence = DOTween.Sequence();
		float fromPosX = -CameraScaler.WidhtInUnit;
		float toPosX = 0;  // 0f
		// The start position is set at call time, outside the sequence, so HallOfFame is already
		// off screen to the left when it is activated.
		HallOfFame.anchoredPosition = new Vector2(fromPosX, 0);
		HOFsequence.AppendCallback( () => {
			HallOfFame.gameObject.SetActive (true);
		});
		HOFsequence.Append(HallOfFame.DOAnchorPosX(toPosX, 8 * _maxFrameToSec).SetEase(_defaultCurve));
		_sequence = DOTween.Sequence();
		_sequence.Insert(0, HOFsequence);
		// OnOpened goes out only after the slide completes, while the closing path sends OnClosed
		// before the slide starts.
		_sequence.OnComplete(() => {
			HallOfFame.gameObject.SendMessage("OnOpened", SendMessageOptions.DontRequireReceiver);
		});
		_sequence.SetAutoKill();
		_sequence.Play();
	}

	// HallOfFame to Profile
	public void HallOfFameToProfile()
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}
		
		Sequence HOFsequence = DOTween.Sequence();
		float toPosX = -CameraScaler.WidhtInUnit;
		// OnClosed is sent before the 12-frame slide out, so receivers react while the screen is
		// still visible.
		HOFsequence.AppendCallback(() => {
			HallOfFame.gameObject.SendMessage("OnClosed", SendMessageOptions.DontRequireReceiver);
		});
		HOFsequence.Append(HallOfFame.DOAnchorPosX(toPosX, 12 * _maxFrameToSec).SetEase(_defaultCurve));
		HOFsequence.AppendCallback( () => {
			HallOfFame.gameObject.SetActive(false);
		});
		_sequence = DOTween.Sequence();
		_sequence.Insert(0, HOFsequence);
		_sequence.SetAutoKill();
		_sequence.Play();
	}
		


	// PrepareGame 
	public void SelectGameToPrepareGame()
	{
		// PrepareGame, RoomsCreate and RoomsList all share these two helpers, so any change there
		// affects all three transitions.
		SelectGameToRight (PrepareGame);
	}
	public void PrepareGameToSelectGame()
	{
		RightToSelectGame (PrepareGame);
	}
	
	// RoomCreate 
	public void SelectGameToRoomCreate()
	{
		SelectGameToRight (RoomsCreate);
	}
	public void RoomCreateToSelectGame()
	{
		RightToSelectGame (RoomsCreate);
	}

	// RoomList 
	public void SelectGameToRoomList()
	{
		SelectGameToRight (RoomsList);
	}
	public void RoomListToSelectGame()
	{
		RightToSelectGame (RoomsList);
	}
		
	/// <summary>
	/// The profile leaves in 4 frames and is deactivated, SelectGame slides fully left in 9, and
	/// the target enters from W/3 in 8. SelectGame itself stays active.
	/// </summary>
	void SelectGameToRight(RectTransform rightScreen)
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}
		
		Sequence upSequence = DOTween.Sequence();
		float toUP = -CameraScaler.WidhtInUnit;
		upSequence.Append(UserProfile.DOAnchorPosX(toUP, 4 * _maxFrameToSec).SetEase(_defaultCurve));
		upSequence.AppendCallback( () => {
			UserProfile.gameObject.SetActive(false);
		});
		
		Sequence sgSequence = DOTween.Sequence();
		float toSG = -CameraScaler.WidhtInUnit;
		sgSequence.Append(SelectGame.DOAnchorPosX(toSG, 9 * _maxFrameToSec).SetEase(_defaultCurve));
		
		Sequence rSequence = DOTween.Sequence();
		float fromR = CameraScaler.WidhtInUnit / 3;
		float toR = 0;  // 0f
		rSequence.AppendCallback( () => {
			rightScreen.gameObject.SetActive(true);
		});
		rSequence.Append(rightScreen.DOAnchorPosX(fromR, 0).From());
		rSequence.Append(rightScreen.DOAnchorPosX(toR, 8 * _maxFrameToSec).SetEase(_defaultCurve));
		
		_sequence = DOTween.Sequence();
		_sequence.Insert(0, upSequence);
		_sequence.Insert(0, sgSequence);
		_sequence.Insert(0, rSequence);
		_sequence.SetAutoKill();
		_sequence.Play();
	}

	void RightToSelectGame(RectTransform rightScreen)
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}
		
		Sequence upSequence = DOTween.Sequence();
		// The profile returns to its mini position, not to x = 0, and is activated before it moves
		// so it is visible throughout.
		float toUP = -CameraScaler.WidhtInUnit + MiniProfileWidth;
		upSequence.AppendCallback( () => {
			UserProfile.gameObject.SetActive(true);
		});
		upSequence.Append(UserProfile.DOAnchorPosX(toUP, 4 * _maxFrameToSec).SetEase(_defaultCurve));
		
		Sequence sgSequence = DOTween.Sequence();
		float toSG = 0 ;  // 0f
		sgSequence.Append(SelectGame.DOAnchorPosX(toSG, 9 * _maxFrameToSec).SetEase(_defaultCurve));
		
		Sequence rSequence = DOTween.Sequence();
		// The right screen goes back to W/3, where SelectGameToRight starts it, and is deactivated
		// only after that 8-frame slide.
		float toR = CameraScaler.WidhtInUnit / 3;
		rSequence.Append(rightScreen.DOAnchorPosX(toR, 8 * _maxFrameToSec).SetEase(_defaultCurve));
		rSequence.AppendCallback( () => {
			rightScreen.gameObject.SetActive(false);
		});
		
		_sequence = DOTween.Sequence();
		_sequence.Insert(0, upSequence);
		_sequence.Insert(0, sgSequence);
		_sequence.Insert(0, rSequence);
		_sequence.SetAutoKill();
		_sequence.Play();
	}

	// Room Create
	public void RoomsCreateToRoomsWaiting()
	{
		// The source screen is recorded before LeftToRoomsWaiting checks its guard, so it is
		// overwritten even when the transition is dropped.
		_roomsLeftScreen = RoomsCreate;
		LeftToRoomsWaiting (RoomsCreate);
	}
	public void RoomsListToRoomsWaiting()
	{
		_roomsLeftScreen = RoomsList;
		LeftToRoomsWaiting (RoomsList);
	}
	/// <summary>
	/// Crossfade through black: the blackout becomes opaque in 12 frames, the screens are swapped
	/// while it covers them, and it then clears in 12 frames, 24 frames in total.
	/// </summary>
	void LeftToRoomsWaiting(RectTransform leftScreen)
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}
		
		Sequence uiSequence  = DOTween.Sequence();
		uiSequence.AppendCallback( () => {
			RoomsBlackout.gameObject.SetActive(true);
		});
		// DOColor sets all four channels, so the blackout's color becomes black whatever it was
		// set to in the scene.
		uiSequence.Append(RoomsBlackout.DOColor(new Color(0,0,0,1), 12 * _maxFrameToSec).SetEase(_defaultCurve));
		uiSequence.AppendCallback( () => {
			RoomsWaiting.gameObject.SetActive(true);
			leftScreen.gameObject.SetActive(false);
		});
		uiSequence.Append(RoomsBlackout.DOColor(new Color(0,0,0,0), 12 * _maxFrameToSec).SetEase(_defaultCurve));
		uiSequence.AppendCallback( () => {
			RoomsBlackout.gameObject.SetActive(false);
		});
		
		_sequence = DOTween.Sequence();
		_sequence.Insert(0, uiSequence);
		_sequence.SetAutoKill();
		_sequence.Play();
	}
	
	// Return to previous screen
	public void RoomsWaitingToLeft()
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}
		
		Sequence uiSequence  = DOTween.Sequence();

		uiSequence.AppendCallback( () => {
			Debug.Log("RoomsBlackout.gameObject.SetActive(true);");
			RoomsBlackout.gameObject.SetActive(true);
		});

		uiSequence.Append(RoomsBlackout.DOColor(new Color(0,0,0,1), 12 * _maxFrameToSec).SetEase(_defaultCurve));
		
		// The swap happens only after the first fade completes, so the change of screens is hidden
		// behind the opaque blackout.
		uiSequence.AppendCallback( () => {
			Debug.Log(" RoomsWaiting.gameObject.SetActive(false);");
			RoomsWaiting.gameObject.SetActive(false);
			_roomsLeftScreen.gameObject.SetActive(true);
		});
		
		uiSequence.Append(RoomsBlackout.DOColor(new Color(0,0,0,0), 12 * _maxFrameToSec).SetEase(_defaultCurve));

		uiSequence.AppendCallback( () => {
			RoomsBlackout.gameObject.SetActive(false);
		});
		
		_sequence = DOTween.Sequence();
		_sequence.Insert(0, uiSequence);
		_sequence.SetAutoKill();
		_sequence.Play();
	}

	#endregion


	// top
	public void MainMenuToTop20 ()
	{
		MainMenuToBottomScreen(Top20);
	}
	public void Top20ToMainMenu()
	{
		BottomScreenToMainMenu (Top20);
	}

	/// <summary>
	/// A 1-frame uneased move puts the bottom screen below the view, and a 3-frame wait follows.
	/// The bottom screen is activated at frame 4, when the profile finishes leaving, then rises in
	/// 6 frames, 10 in all.
	/// </summary>
	void MainMenuToBottomScreen (RectTransform bottom)
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}
		
		Sequence upSequence = DOTween.Sequence();
		float toUP = -CameraScaler.WidhtInUnit;
		upSequence.Append(UserProfile.DOAnchorPosX(toUP, 4 * _maxFrameToSec).SetEase(_defaultCurve));
		upSequence.AppendCallback( () => {
			UserProfile.gameObject.SetActive(false);
		});



		Sequence bottomSequence = DOTween.Sequence();
		float fromBSY = -CameraScaler.HeightInUnit;
		float toBSY = 0 ;  // 0f
		bottomSequence.Append(bottom.DOAnchorPosY(fromBSY, 1 * _maxFrameToSec));
		bottomSequence.AppendInterval(3 * _maxFrameToSec);
		bottomSequence.AppendCallback( () => {
			bottom.gameObject.SetActive(true);
		});
		bottomSequence.Append(bottom.DOAnchorPosY(toBSY, 6 * _maxFrameToSec).SetEase(_defaultCurve));

		_sequence = DOTween.Sequence();
		_sequence.Insert(0, upSequence);
		_sequence.Insert(0, bottomSequence);
		// OnOpened waits until both sub-sequences finish, which is after the 10-frame bottom
		// slide.
		_sequence.OnComplete(() => {
			bottom.gameObject.SendMessage("OnOpened", SendMessageOptions.DontRequireReceiver);
		});
		
		_sequence.SetAutoKill();
		_sequence.Play();
	}

	/// <summary>
	/// Reverse of MainMenuToBottomScreen: the bottom screen drops in 6 frames. The profile is
	/// activated at once, waits 6 frames and slides back in 4, so it returns only after the bottom
	/// screen is gone.
	/// </summary>
	void BottomScreenToMainMenu (RectTransform bottom)
	{
		if (_sequence != null && _sequence.IsPlaying()) {
			return;
		}
		
		Sequence upSequence = DOTween.Sequence();
		float toUP = -CameraScaler.WidhtInUnit + MiniProfileWidth;
		upSequence.AppendCallback( () => {
			UserProfile.gameObject.SetActive(true);
		});
		upSequence.AppendInterval(6 * _maxFrameToSec);
		upSequence.Append(UserProfile.DOAnchorPosX(toUP, 4 * _maxFrameToSec).SetEase(_defaultCurve));


		Sequence bottomSequence = DOTween.Sequence();
		float toBSY = -CameraScaler.HeightInUnit;
		bottomSequence.Append(bottom.DOAnchorPosY(toBSY, 6 * _maxFrameToSec).SetEase(_defaultCurve));
		bottomSequence.AppendCallback( () => {
			bottom.gameObject.SetActive(false);
		});

		_sequence = DOTween.Sequence();
		// OnClosed is sent at time 0 of the parent, before either slide moves anything.
		_sequence.InsertCallback(0, () => {
			bottom.gameObject.SendMessage("OnClosed", SendMessageOptions.DontRequireReceiver);
		});

		_sequence.Insert(0, upSequence);
		_sequence.Insert(0, bottomSequence);
		
		_sequence.SetAutoKill();
		_sequence.Play();
	}
}
