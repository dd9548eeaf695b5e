/*
 * Defines the popup kinds, the empty argument base class and the base Popup behaviour. Show plays
 * a drop-in tween, marks the popup open, reports it to PopupController and then runs the subclass
 * Init with the arguments; Hide plays the close step and reports the closing. Both ignore calls
 * while the popup's own tween is still playing.
 */
using DG.Tweening;
using System;
using System.Linq;
using UnityEngine;

public enum PopupType
{
    None,
    Policy,
    Profile,
    Registration,
    BuyChips,
    EatGame,
    Tool,
    Creator,
    Info,
    ChipsMoney,
    ChipsBonus,
    ChipsBonusResult,
    Game,
    UserLeaderboard,
    Refferral,
    ChipsFortune,
    ChipsFortuneResult,
    Purchase,
    Translation,
    PlayTab,
    Shop,
    ProductInfo,
    VirtualProductInfo,
    OtherUserProfile,
    LeagueUp,
    NewLeagueInfo,
    JoinRoom,
    Warning,
    UserLeaderboardNext,
    UserLeaderboardPrev,
    LoginError01,
    LoginError02,
    LoginError03,
    PasswordReset,
    PasswordResetError01,
    NoCoins,
    SaveScoreListSuccess,
    EatGameDescription,
    EatGameSuccess,
}

public class PopupArgs
{
}

public class Popup : MonoBehaviour
{
    [SerializeField]
    protected PopupType _type = PopupType.None;

    public PopupType Type { get { return _type; } }
    /// <summary>
    /// IsStopGame makes the controller enable its input locker while this popup is open;
    /// BlackoutType picks which blackout, 1 or 2, the controller fades in when this is the first
    /// open popup.
    /// </summary>
    public bool IsStopGame = true;
    public int BlackoutType = 1;

    public RectTransform Container;

    public string OpenClip = "gui_window_open";
    public string CloseClip = "gui_window_close";

    protected Sequence _sequence;
    protected bool _isOpened;
    public bool IsOpen { get { return _isOpened; } }

    protected AnimationCurve _defaultCurve;

    private void Start()
    {
        var kf0 = new Keyframe(0, 0);
        var kf1 = new Keyframe(1, 1);
        _defaultCurve = new AnimationCurve(kf0, kf1); 
    }

    public virtual void Show(PopupArgs info)
    {
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }
        PlayTweenShow();
        _isOpened = true;
        PopupController.instance.PopupShowed(this, Type, info);
        // Init runs last, after the tween has started and the controller has counted the popup as
        // open.
        Init(info);
    }

    public virtual void Hide()
    {
        // While the show tween is still playing Hide is ignored, so a close request within 0.25
        // seconds of opening leaves the popup open.
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }
        PlayTweenHide();
        _isOpened = false;
        PopupController.instance.PopupClosed(this, Type);
    }

    protected virtual void Init(PopupArgs info)
    {
    }

    /// <summary>
    /// Drops the container from 640 above its rest position to -50 in about 0.17 seconds, then
    /// settles it at 0 in about 0.08, a 0.25-second drop with an overshoot.
    /// </summary>
    protected virtual void PlayTweenShow()
    {
        if (_sequence != null)
            _sequence.Kill();
        var animation = DOTween.Sequence();
        var s = 640f;
        var h = -50f;
        var n = 0f;

        Container.anchoredPosition = new Vector2(0, s);
        Container.gameObject.SetActive(true);

        if (!string.IsNullOrEmpty(OpenClip))
        {
            Singleton<Managers>.Instance.Audio.PlaySound(OpenClip);
        }

        animation.Append(Container.DOAnchorPosY(h, 0.16666667f));
        animation.Append(Container.DOAnchorPosY(n, 0.083333336f));
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, animation);
        _sequence.SetAutoKill();
        _sequence.Play();
    }
    /// <summary>
    /// The close step has no motion: the container is deactivated and the close sound played in a
    /// callback as soon as the sequence runs.
    /// </summary>
    protected virtual void PlayTweenHide()
    {
        if (_sequence != null)
            _sequence.Kill();
        var animation = DOTween.Sequence();
        animation.AppendCallback(() => {
            Container.gameObject.SetActive(false);
            if (!string.IsNullOrEmpty(CloseClip))
            {
                Singleton<Managers>.Instance.Audio.PlaySound(CloseClip);
            }
        });
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, animation);
        _sequence.SetAutoKill();
        _sequence.Play();
    }
}
