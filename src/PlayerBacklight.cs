/*
 * Fades a player's highlight image in to 75/255 alpha and back out to zero, each over half a
 * second. It activates the object before the fade-in and deactivates it after the fade-out. Show,
 * Hide and SetDefaultState share _sequence and kill the running fade first, so each new fade
 * starts from whatever alpha is current.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class PlayerBacklight : MonoBehaviour
{
    public Image Backlight;
    public GameObject BacklightGO;

    protected Sequence _sequence;

    private void Start()
    {
        Backlight.color = new Color(1, 1, 1, 0);
        BacklightGO.SetActive(false);
    }

    public void Show()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }

        BacklightGO.SetActive(true);

        _sequence = DOTween.Sequence();
        _sequence.Append(Backlight.DOColor(new Color(1, 1, 1, 75f / 255f), .5f));
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    public void Hide()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }

        _sequence = DOTween.Sequence();
        _sequence.Append(Backlight.DOColor(new Color(1, 1, 1, 0), .5f));
        // Kill does not run this callback, so a Show during the fade-out keeps the object active.
        _sequence.OnComplete(() =>
        {
            BacklightGO.SetActive(false);
        });
        _sequence.SetAutoKill();
        _sequence.Play();
    }

    public void SetDefaultState()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }

        Backlight.color = new Color(1, 1, 1, 0);
        BacklightGO.SetActive(false);
    }
}
