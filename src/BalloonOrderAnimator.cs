/*
 * Pops up a balloon showing an order number, plays the "balloons" sound, holds it for three
 * seconds, fades it out and hides its container at the six-second mark. Show builds one DOTween
 * sequence from three sub-sequences that all start at time zero (a scale pop, an alpha fade and a
 * width stretch). It stores that sequence in _sequence so a later Show or SetDefaultState can kill
 * it first. The tweens ease with the curve Start builds.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class BalloonOrderAnimator : MonoBehaviour
{
    public RectTransform BalloonsRect;
    public CanvasGroup AlphaGroup;
    public TextMeshProUGUI TextMesh;
    public GameObject Container;
    public float StartRectWidth = 55;
    public float EndRectWidth = 90;

    protected Sequence _sequence;
    /// <summary>
    /// Zero tangents at both keys give a smooth ease-in-out from 0 to 1, which the tweens use
    /// instead of a built-in ease.
    /// </summary>
    private AnimationCurve _defaultCurve;

    private void Start()
    {
        var f1 = new Keyframe(0, 0, 0, 0);
        var f2 = new Keyframe(1, 1, 0, 0);
        _defaultCurve = new AnimationCurve(f1, f2);
    }

    public void Show(int order)
    {
        if (_sequence != null)
        {
            _sequence.Kill();
        }

        TextMesh.text = order == 0 ? "-" : order.ToString();

        var startSizeDelta = BalloonsRect.sizeDelta;
        startSizeDelta.x = StartRectWidth;

        var endSizeDelta = startSizeDelta;
        endSizeDelta.x = EndRectWidth;

        var seq1 = DOTween.Sequence();
        // Scale path: snap to 0.01, grow to 1 in 0.166 s, overshoot to 1.2, then settle back to 1,
        // finishing at 0.332 s.
        seq1.Append(BalloonsRect.DOScale(Vector3.one * .01f, 0));
        seq1.Append(BalloonsRect.DOScale(Vector3.one * 1, .166f));
        seq1.Append(BalloonsRect.DOScale(Vector3.one * 1.2f, .0996f).SetEase(_defaultCurve));
        seq1.Append(BalloonsRect.DOScale(Vector3.one * 1, .0664f).SetEase(_defaultCurve));

        var seq2 = DOTween.Sequence();
        seq2.Append(DOTween.To(() => AlphaGroup.alpha, x => AlphaGroup.alpha = x, 1, .166f).SetEase(_defaultCurve));
        seq2.AppendInterval(3);
        seq2.Append(DOTween.To(() => AlphaGroup.alpha, x => AlphaGroup.alpha = x, 0, 1.66f).SetEase(_defaultCurve));

        var seq3 = DOTween.Sequence();
        seq3.Append(BalloonsRect.DOSizeDelta(startSizeDelta, 0));
        // Width holds at StartRectWidth for 0.06 s, then reaches EndRectWidth 0.143 s after the
        // start.
        seq3.AppendInterval(.18f / 3);
        seq3.Append(BalloonsRect.DOSizeDelta(endSizeDelta, .083f).SetEase(_defaultCurve));

        _sequence = DOTween.Sequence();
        _sequence.InsertCallback(0, () =>
        {
            BalloonsRect.localScale = Vector3.one * .01f;
            Container.SetActive(true);
            AlphaGroup.alpha = 0;
            Managers.Instance.Audio.PlaySound("balloons", -1, 0);
        });
        _sequence.Insert(0, seq1);
        _sequence.Insert(0, seq2);
        _sequence.Insert(0, seq3);
        // The fade-out ends at 0.166 + 3 + 1.66 = 4.826 s, so the balloon has been invisible for
        // over a second when this hides it. A kill before this point skips it.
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
