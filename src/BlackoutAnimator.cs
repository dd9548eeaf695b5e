/*
 * Fades a full-screen Image between clear and partly transparent black over 0.3 seconds, and
 * deactivates it once the fade-out ends. Each call kills any running fade first, so Show and Hide
 * can be called back to back and the last call wins.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class BlackoutAnimator : MonoBehaviour
{
    public Image Blackout;

    private Sequence _sequence;

    public void Show()
    {
        // Killing the previous fade keeps a pending Hide callback from deactivating the Image
        // after this Show.
        if (_sequence != null)
        {
            _sequence.Kill();
            _sequence = null;
        }
        Blackout.gameObject.SetActive(true);
        Blackout.color = new Color(0f, 0f, 0f, 0f);
        var animation = DOTween.Sequence();
        animation.Append(Blackout.DOColor(new Color(0f, 0f, 0f, 0.3529412f), 0.3f));
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, animation);
        _sequence.SetAutoKill(true);
        _sequence.Play();
    }

    public void Hide()
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }
        var animation = DOTween.Sequence();
        animation.Append(Blackout.DOColor(new Color(0f, 0f, 0f, 0f), 0.3f));
        animation.AppendCallback(() => Blackout.gameObject.SetActive(false));
        _sequence = DOTween.Sequence();
        _sequence.Insert(0, animation);
        _sequence.SetAutoKill(true);
        _sequence.Play();
    }
}
