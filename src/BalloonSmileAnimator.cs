/*
 * Shows a balloon with an emoticon sprite looked up by code name in Smiles, animating both its
 * width and height while it pops in, then fading it out and hiding its container at six seconds.
 * Show kills any running balloon before the lookup. An unknown code therefore logs an error and
 * leaves the previous balloon stopped where it stood. The running sequence is kept in _sequence
 * for the next Show or SetDefaultState to kill, and its tweens ease with the curve built in Start.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class BalloonSmileAnimator : MonoBehaviour
{
    public RectTransform BalloonsRect;
    public CanvasGroup AlphaGroup;
    public Image Smile;
    public RawImage RawSmile;
    public GameObject Container;
    public SpriteDictionary Smiles;
    public float StartRectWidth = 55;
    public float StartRectHeight = 55;
    public float EndRectWidth = 90;
    public float EndRectHeight = 90;

    protected Sequence _sequence;
    private AnimationCurve _defaultCurve;

    private void Start()
    {
        var f1 = new Keyframe(0, 0, 0, 0);
        var f2 = new Keyframe(1, 1, 0, 0);
        _defaultCurve = new AnimationCurve(f1, f2);
    }

    public void Show(string codename)
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }

        var sprite = Smiles.GetSprite(codename);
        if (sprite == null)
        {
            Debug.Log("Error. Smile not found");
            return;
        }

        Smile.sprite = sprite;

        var startSizeDelta = BalloonsRect.sizeDelta;
        startSizeDelta.x = StartRectWidth;
        // Height is set as well as width, so with the defaults the balloon grows from 55x55 to
        // 90x90.
        startSizeDelta.y = StartRectHeight;

        var endSizeDelta = startSizeDelta;
        endSizeDelta.x = EndRectWidth;
        endSizeDelta.y = EndRectHeight;

        var seq1 = DOTween.Sequence();
        seq1.Append(BalloonsRect.DOScale(Vector3.one * .01f, 0));
        seq1.Append(BalloonsRect.DOScale(Vector3.one * 1, .166f));
        // The overshoot to 1.2 and the return to 1 make the pop; the whole scale path ends at
        // 0.332 s.
        seq1.Append(BalloonsRect.DOScale(Vector3.one * 1.2f, .0996f).SetEase(_defaultCurve));
        seq1.Append(BalloonsRect.DOScale(Vector3.one * 1, .0664f).SetEase(_defaultCurve));

        var seq2 = DOTween.Sequence();
        seq2.Append(DOTween.To(() => AlphaGroup.alpha, x => AlphaGroup.alpha = x, 1, .166f).SetEase(_defaultCurve));
        seq2.AppendInterval(3);
        seq2.Append(DOTween.To(() => AlphaGroup.alpha, x => AlphaGroup.alpha = x, 0, 1.66f).SetEase(_defaultCurve));

        var seq3 = DOTween.Sequence();
        seq3.Append(BalloonsRect.DOSizeDelta(startSizeDelta, 0));
        seq3.AppendInterval(.18f / 3);
        seq3.Append(BalloonsRect.DOSizeDelta(endSizeDelta, .083f).SetEase(_defaultCurve));

        _sequence = DOTween.Sequence();
        _sequence.InsertCallback(0, () =>
        {
            BalloonsRect.localScale = Vector3.one * .01f;
            Container.SetActive(true);
            AlphaGroup.alpha = 0;
            // This reset runs at time zero of each play, so a balloon reused mid-animation
            // restarts tiny and transparent.
            Managers.Instance.Audio.PlaySound("balloons", -1, 0);
        });
        _sequence.Insert(0, seq1);
        _sequence.Insert(0, seq2);
        _sequence.Insert(0, seq3);
        // The container is hidden 6 s after the start, about 1.17 s after alpha reaches zero.
        _sequence.InsertCallback(6, () =>
        {
            Container.SetActive(false);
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

        Container.SetActive(false);
    }
}
