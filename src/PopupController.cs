/*
 * Keeps the list of scene popups and routes show and hide requests to them by type, reachable
 * through the static instance. Popups call back PopupShowed and PopupClosed, which keep two
 * counters: the blackout fades in when the first popup opens and out when the count returns to
 * zero, and the 3D input locker stays enabled while any game-stopping popup is open.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopupController : MonoBehaviour
{
    public BoxCollider2D locker3D;
    public BlackoutAnimator black1Animator;
    public BlackoutAnimator black2Animator;

    public List<Popup> popups;

    private int _popupCounter = 0;
    private int _stopsGameCounter = 0;

    /// <summary>
    /// Remembers which blackout was shown so the same one fades out when the last popup closes,
    /// even if that popup asks for another type.
    /// </summary>
    int activeBackAnimator = 1;

    private void Awake()
    {
        // A second controller destroys itself and its GameObject, leaving the first one as the
        // instance.
        if (instance != null)
        {
            Destroy(this);
            Destroy(gameObject);
            return;
        }
        else instance = this;
    }

    public Popup GetPopup(PopupType type)
    {
        foreach (var popup in popups)
        {
            if (popup.Type == type)
            {
                return popup;
            }
        }
        return null;
    }

    public void ShowPopup(PopupType type)
    {
        ShowPopup(type, null);
    }

    public void ShowPopup(PopupType type, PopupArgs args)
    {
        foreach (var popup in popups)
        {
            if (popup.Type == type)
            {
                // Moving it to the last sibling draws the popup above earlier ones under the same
                // parent.
                popup.transform.SetAsLastSibling();
                popup.Show(args);
                return;
            }
        }
    }

    public void HidePopup(PopupType type)
    {
        foreach (var popup in popups)
        {
            if (popup.Type == type)
            {
                // Only an open popup is hidden, so a repeated HidePopup does not decrement the
                // counters twice.
                if (popup.IsOpen)
                    popup.Hide();
                return;
            }
        }
    }

    public void PopupShowed(Popup popup, PopupType type, PopupArgs args)
    {
        // Only the first popup of a stack picks and fades in a blackout; popups opened on top of
        // it share that one.
        if (_popupCounter == 0)
        {
            switch (popup.BlackoutType)
            {
                case 1:
                    if (black1Animator != null)
                    {
                        activeBackAnimator = 1;
                        black1Animator.Show();
                    }
                    break;
                case 2:
                    if (black2Animator != null)
                    {
                        activeBackAnimator = 2;
                        black2Animator.Show();
                    }
                    break;
                default:
                    Debug.LogError("PopupAnimator: black not found");
                    break;
            }
        }
        _popupCounter++;
        if (popup.IsStopGame)
        {
            if (locker3D != null)
                locker3D.enabled = true;
            _stopsGameCounter++;
        }
    }

    public void PopupClosed(Popup popup, PopupType type, PopupArgs args = null)
    {
        _popupCounter--;
        if (popup.IsStopGame)
        {
            _stopsGameCounter--;
        }
        if (_popupCounter == 0)
        {
            switch (activeBackAnimator)
            {
                case 1:
                    if (black1Animator != null)
                    {
                        black1Animator.Hide();
                    }
                    break;
                case 2:
                    if (black2Animator != null)
                    {
                        black2Animator.Hide();
                    }
                    break;
                default:
                    Debug.LogError("PopupAnimator: black not found");
                    break;
            }
        }
        // The locker is released only by a game-stopping popup that brings its counter to zero.
        if (popup.IsStopGame)
        {
            if (_stopsGameCounter == 0)
            {
                if (locker3D != null)
                    locker3D.enabled = false;
            }
        }
    }

    public static PopupController instance = null;
}
