/*
 * Slides the login screen's panels sideways with DOTween: a country picker that pushes the
 * registration fields aside, and three containers (registration, login, recover) that replace one
 * another in place. Each public method builds child sequences, inserts them all at time 0 into the
 * one shared _sequence so they run in parallel, and plays it. Every public method except HideBoth
 * returns at once while that sequence is playing, so calls made during an animation are dropped,
 * not queued. Three flags record which container is open so repeated show calls do nothing.
 * Durations are frame counts multiplied by _maxFrameToSec.
 */
using DG.Tweening;
using UnityEngine;

public class LoginScreenAnimator : MonoBehaviour
{
    /// <summary>
    /// Added to -CameraScaler.WidhtInUnit to give the parked x that every container and the
    /// background slide to when hidden and start from when shown.
    /// </summary>
    public float MiniProfileWidth = 328;
    public RectTransform RegistrationFields;
    public RectTransform ChooseCountry;
    public RectTransform RegistrationContainer;
    public RectTransform LoginContainer;
    public RectTransform RecoverContainer;

    public RectTransform Background;

    /// <summary>
    /// Seconds per animation frame; every duration below is a frame count times this, so 14 *
    /// _maxFrameToSec lasts 14 frames.
    /// </summary>
    private float _maxFrameToSec = GameConstants.AnimationFrame1;
    /// <summary>
    /// The one sequence shared by all methods; while it is playing, every public method except
    /// HideBoth ignores its call.
    /// </summary>
    private Sequence _sequence;

    private AnimationCurve _defaultCurve;

    /// <summary>
    /// Registration counts as open from the start, so ShowRegistration does nothing until login or
    /// recover has been shown.
    /// </summary>
    private bool _registrationIsOpen = true;
    private bool _loginIsOpen = false;
    private bool _recoverIsOpen = false;

    void Start()
    {
        // Keys at (0,0) and (1,1) with zero tangents give an ease that starts and ends slowly;
        // every tween uses this curve, so Start must run before any show or hide call.
        var k1 = new Keyframe(0, 0, 0, 0);
        var k2 = new Keyframe(1, 1, 0, 0);
        _defaultCurve = new AnimationCurve(k1, k2);
    }

    public void ShowChooseCountry()
    {
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }

        var country = DOTween.Sequence();
        var chooseCountryStartX = 100f;
        var chooseCountryEndX = -100f;
        // Snapping to x=100 before activation makes the panel slide in from the same place however
        // the last hide ended.
        ChooseCountry.anchoredPosition = new Vector2(chooseCountryStartX, 0);
        country.AppendCallback(() => ChooseCountry.gameObject.SetActive(true));
        country.Append(ChooseCountry.DOAnchorPosX(chooseCountryEndX, 14 * _maxFrameToSec).SetEase(_defaultCurve));

        _sequence = DOTween.Sequence();
        _sequence.Insert(0, country);

        if (RegistrationFields != null)
        {
            var registrations = DOTween.Sequence();
            var registrationLeftEnd = -200;

            // The fields wait 10 frames and move for 9, finishing at frame 19, five frames after
            // the country panel stops at frame 14.
            registrations.AppendInterval(10 * _maxFrameToSec);
            registrations.Append(RegistrationFields.DOAnchorPosX(registrationLeftEnd, 9 * _maxFrameToSec).SetEase(_defaultCurve));
            _sequence.Insert(0, registrations);
        }

        
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    public void HideChooseCountry()
    {
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }

        var country = DOTween.Sequence();
        var chooseCountryLeftEnd = 100f;
        // Reverse timing: the fields return to x=0 over frames 0–10, while the country panel waits
        // 5 frames, slides back to x=100 over 14 (ending at frame 19) and is deactivated only
        // after that.
        country.AppendInterval(5 * _maxFrameToSec);
        country.Append(ChooseCountry.DOAnchorPosX(chooseCountryLeftEnd, 14 * _maxFrameToSec).SetEase(_defaultCurve));
        country.AppendCallback(() => ChooseCountry.gameObject.SetActive(false));
        
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, country);

        if (RegistrationFields != null)
        {
            var registrations = DOTween.Sequence();
            var registrationLeftEnd = 0;

            registrations.Append(RegistrationFields.DOAnchorPosX(registrationLeftEnd, 10 * _maxFrameToSec).SetEase(_defaultCurve));
            _sequence.Insert(0, registrations);
        }
        
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    public void ShowLogin()
    {
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }

        if (_loginIsOpen)
        {
            return;
        }
        // The flags change before the animation is built, so a second ShowLogin call is rejected
        // even after this sequence ends.
        _loginIsOpen = true;
        _registrationIsOpen = false;
        _recoverIsOpen = false;

        // Both other containers get a hide tween even if already hidden; one already at the parked
        // x stays put and is deactivated again.
        var registrationHide = HideRegistration();
        var recoverHide = HideRecover();

        var login = DOTween.Sequence();
        var loginRightStart = -CameraScaler.WidhtInUnit + MiniProfileWidth;
        var loginLeftEnd = 0;

        LoginContainer.anchoredPosition = new Vector2(loginRightStart, 0);
        // The 10-frame delay equals the hide duration, so login starts entering just as the other
        // containers finish leaving, 20 frames in total.
        login.AppendInterval(10 * _maxFrameToSec);
        login.AppendCallback(() => LoginContainer.gameObject.SetActive(true));
        login.Append(LoginContainer.DOAnchorPosX(loginLeftEnd, 10 * _maxFrameToSec).SetEase(_defaultCurve));


        _sequence = DOTween.Sequence();
        _sequence.Insert(0, registrationHide);
        _sequence.Insert(0, recoverHide);
        _sequence.Insert(0, login);
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    /// <summary>
    /// Returns an unplayed sequence for the caller to nest: the container slides to the parked x
    /// over 10 frames and is deactivated only afterwards.
    /// </summary>
    private Sequence HideLogin()
    {
        var hideLogin = DOTween.Sequence();
        var loginRightEnd = -CameraScaler.WidhtInUnit + MiniProfileWidth;
        hideLogin.Append(LoginContainer.DOAnchorPosX(loginRightEnd, 10 * _maxFrameToSec).SetEase(_defaultCurve));
        hideLogin.AppendCallback(() => LoginContainer.gameObject.SetActive(false));
        return hideLogin;
    }

    public void ShowRegistration()
    {
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }

        if (_registrationIsOpen)
        {
            return;
        }
        _loginIsOpen = false;
        _registrationIsOpen = true;
        _recoverIsOpen = false;

        var registration = DOTween.Sequence();
        var registrationRightStart = -CameraScaler.WidhtInUnit + MiniProfileWidth;
        var registrationLeftEnd = 0;

        // Placed at the parked x before activation so it enters from where HideRegistration leaves
        // it.
        RegistrationContainer.anchoredPosition = new Vector2(registrationRightStart, 0);
        registration.AppendInterval(10 * _maxFrameToSec);
        registration.AppendCallback(() => RegistrationContainer.gameObject.SetActive(true));
        registration.Append(RegistrationContainer.DOAnchorPosX(registrationLeftEnd, 10 * _maxFrameToSec).SetEase(_defaultCurve));


        var loginHide = HideLogin();
        var recoverHide = HideRecover();
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, registration);
        _sequence.Insert(0, loginHide);
        _sequence.Insert(0, recoverHide);
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    /// <summary>
    /// Same shape as HideLogin, applied to the registration container.
    /// </summary>
    private Sequence HideRegistration()
    {
        var hideRegistration = DOTween.Sequence();
        var registrationRightEnd = -CameraScaler.WidhtInUnit + MiniProfileWidth;
        hideRegistration.Append(RegistrationContainer.DOAnchorPosX(registrationRightEnd, 10 * _maxFrameToSec).SetEase(_defaultCurve));
        hideRegistration.AppendCallback(() => RegistrationContainer.gameObject.SetActive(false));
        return hideRegistration;
    }


    public void ShowRecover()
    {
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }

        if (_recoverIsOpen)
        {
            return;
        }
        _loginIsOpen = false;
        _registrationIsOpen = false;
        _recoverIsOpen = true;

        var recover = DOTween.Sequence();
        var recoverRightStart = -CameraScaler.WidhtInUnit + MiniProfileWidth;
        var recoverLeftEnd = 0;

        RecoverContainer.anchoredPosition = new Vector2(recoverRightStart, 0);
        recover.AppendInterval(10 * _maxFrameToSec);
        recover.AppendCallback(() => RecoverContainer.gameObject.SetActive(true));
        recover.Append(RecoverContainer.DOAnchorPosX(recoverLeftEnd, 10 * _maxFrameToSec).SetEase(_defaultCurve));


        var loginHide = HideLogin();
        var registrationHide = HideRegistration();
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, registrationHide);
        _sequence.Insert(0, loginHide);
        _sequence.Insert(0, recover);
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    /// <summary>
    /// Same shape as HideLogin, applied to the recover container.
    /// </summary>
    private Sequence HideRecover()
    {
        var hideRecover = DOTween.Sequence();
        var recoverRightEnd = -CameraScaler.WidhtInUnit + MiniProfileWidth;
        hideRecover.Append(RecoverContainer.DOAnchorPosX(recoverRightEnd, 10 * _maxFrameToSec).SetEase(_defaultCurve));
        hideRecover.AppendCallback(() => RecoverContainer.gameObject.SetActive(false));
        return hideRecover;
    }

    public void HideBoth()
    {
        Debug.Log("Profile HideBoth");
        // Unlike the other public methods, a running animation is killed rather than waited for,
        // so this hide always runs.
        if (_sequence != null && _sequence.IsPlaying())
        {
            _sequence.Kill();
        }
        var hideRegistration = HideRegistration();
        var hideLogin = HideLogin();
        var hideRecover = HideRecover();

        var hideBackground = DOTween.Sequence();
        // The background leaves together with the three containers; all four slides run in
        // parallel over 10 frames.
        var backgroundRightEnd = -CameraScaler.WidhtInUnit + MiniProfileWidth;
        hideBackground.Append(Background.DOAnchorPosX(backgroundRightEnd, 10 * _maxFrameToSec).SetEase(_defaultCurve));
        hideBackground.AppendCallback(() => Background.gameObject.SetActive(false));


        _sequence = DOTween.Sequence();
        _sequence.Insert(0, hideRegistration);
        _sequence.Insert(0, hideLogin);
        _sequence.Insert(0, hideRecover);
        _sequence.Insert(0, hideBackground);
        // The whole screen is deactivated only after all four slides and their SetActive(false)
        // callbacks have run.
        _sequence.OnComplete(() =>
        {
            gameObject.SetActive(false);
        });
        _sequence.SetAutoKill();
        _sequence.Play();

    }
}
