/*
 * Slides a panel horizontally between a hidden x of MiniProfileWidth minus
 * CameraScaler.WidhtInUnit and a shown x of 0. Pointer handlers let the user drag it, toggle it
 * with a short tap, or release it to snap open or shut depending on how far it moved; Show and
 * Hide tween it and swap the show and hide buttons. TransitionAllowed blocks every public entry
 * point, and most of them ignore calls while a tween plays.
 */
using DG.Tweening;
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ProfileMover : MonoBehaviour 
{
    public GameObject ButtonShow;
    public GameObject ButtonHide;
    public RectTransform Container;
    public Camera CanvasCamera;
    public RectTransform CanvasRectTransform;

    private Sequence _sequence;
    private bool _isOpen;
    private float _hiddenPosition;
    private float _showedPosition = 0f;
    public float MiniProfileWidth = 328f;

    /// <summary>
    /// Snap thresholds, each a third of the travel in from its own end: with a hidden x of -672,
    /// the hidden threshold is -448 and the shown one -224.
    /// </summary>
    private float _hiddenBarier;
    private float _showedBarier;

    public bool TransitionAllowed = true;

    public bool IsOpen { get { return _isOpen; } }

    private float _pointerDownTime = 0f;
    private float _offsetX;

    private void Start()
    {
        _hiddenPosition = -CameraScaler.WidhtInUnit + MiniProfileWidth;

        var deltaW = _showedPosition - _hiddenPosition;
        _hiddenBarier = _hiddenPosition + deltaW / 3f;
        _showedBarier = _showedPosition - deltaW / 3f;
        
        _isOpen = false;
        ButtonShow.SetActive(!_isOpen);
        ButtonHide.SetActive(_isOpen);
        SetAnchoredPosition(_hiddenPosition);
    }

    public void OnUIMouseDown()
    {
        if (!TransitionAllowed)
            return;
        Vector2 pos = Input.mousePosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasRectTransform, pos, CanvasCamera, out pos);
        // Records the grab point so the panel moves with the pointer instead of jumping its edge
        // under the cursor, and the press time, also while a tween runs so that a tap is seen.
        _offsetX = Container.anchoredPosition.x - pos.x;
        _pointerDownTime = Time.time;
    }

    public void OnUIMouseDrag()
    {
        if (!TransitionAllowed)
            return;
        // Dragging is ignored while a tween runs, so the pointer does not fight the tween.
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }
        Vector2 pos = Input.mousePosition;
        RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasRectTransform, pos, CanvasCamera, out pos);

        var x = pos.x + _offsetX;
        // Clamping keeps a drag between the hidden and shown positions.
        x = Mathf.Clamp(x, _hiddenPosition, _showedPosition);
        SetAnchoredPosition(x);
    }

    private void SetAnchoredPosition(float x)
    {
        Container.anchoredPosition = new Vector2(x, 0);
    }

    public void OnUIMouseUp()
    {
        if (!TransitionAllowed)
            return;
        // A press shorter than 0.2 seconds counts as a tap; it kills any running tween so that the
        // playing-tween guard in Switch does not block the toggle.
        if (Time.time - _pointerDownTime < 0.2f)
        {
            if (_sequence != null)
                _sequence.Kill();
            Switch();
        }
        else 
        {
            if (_sequence != null && _sequence.IsPlaying())
            {
                return;
            }
            Vector2 pos = Input.mousePosition;
            RectTransformUtility.ScreenPointToLocalPointInRectangle(CanvasRectTransform, pos, CanvasCamera, out pos);

            var x = pos.x + _offsetX;
            x = Mathf.Clamp(x, _hiddenPosition, _showedPosition);

            // An open panel closes only if dragged left to the shown threshold or past it, and a
            // closed one opens only if dragged right to the hidden threshold or past it; with the
            // example thresholds, releasing an open panel at -300 hides it, and releasing a closed
            // one at -500 hides it again.
            if (_isOpen)
            {
                if (x <= _showedBarier)
                {
                    Hide();
                }
                else 
                {
                    Show();
                }
            }
            else 
            {
                if (x >= _hiddenBarier)
                {
                    Show();
                }
                else 
                {
                    Hide();
                }
            }
        }
    }

    public void Switch()
    {
        if (!TransitionAllowed)
            return;
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }
        if (!_isOpen)
            Show();
        if (_isOpen)
            Hide();
    }

    public void Show()
    {
        if (!TransitionAllowed)
            return;
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }
        // The open flag and buttons change at once, before the tween ends.
        MoveToShowed(_showedPosition);
        _isOpen = true;
        ButtonShow.SetActive(false);
        ButtonHide.SetActive(true);
    }

    public void Hide()
    {
        if (!TransitionAllowed)
            return;
        if (_sequence != null && _sequence.IsPlaying())
        {
            return;
        }
        MoveToHidden(_hiddenPosition);
        _isOpen = false;
        ButtonShow.SetActive(true);
        ButtonHide.SetActive(false);
    }


    private void MoveToShowed(float x)
    {
        Singleton<Managers>.Instance.Audio.PlaySound("open profile");
        var swing = DOTween.Sequence();
        swing.Append(Container.DOAnchorPosX(x, 0.3f));

        _sequence = DOTween.Sequence();
        _sequence.Insert(0, swing);
        _sequence.SetAutoKill(true);
        _sequence.Play(); 
    }

    /// <summary>
    /// Overshoots 12 units past the hidden position in 0.3 seconds, then settles back in 0.1; both
    /// directions play the same sound.
    /// </summary>
    private void MoveToHidden(float x)
    {
        Singleton<Managers>.Instance.Audio.PlaySound("open profile");
        var swing = DOTween.Sequence();
        swing.Append(Container.DOAnchorPosX(x - 12, 0.3f));
        swing.Append(Container.DOAnchorPosX(x, 0.1f));

        _sequence = DOTween.Sequence();
        _sequence.Insert(0, swing);
        _sequence.SetAutoKill(true);
        _sequence.Play();
    }
}
