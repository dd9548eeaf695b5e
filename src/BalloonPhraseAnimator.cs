/*
 * Shows a chat balloon holding a sender name and a phrase, animating it in with a scale pop, a
 * fade and a width stretch, then fading it out and hiding it at six seconds. Show fills both text
 * fields first because the final balloon width is read from their preferred widths. The built
 * sequence is kept in _sequence so that a new Show or SetDefaultState kills the running one. An
 * empty or null message is rejected before anything is stopped, so the previous balloon keeps
 * playing.
 */
using UnityEngine;
using DG.Tweening;
using TMPro;

public class BalloonPhraseAnimator : MonoBehaviour
{
    public RectTransform BalloonsRect;
    public CanvasGroup AlphaGroup;
    public TextMeshProUGUI TextMesh1;
    public TextMeshProUGUI TextMesh2;
    public GameObject Container;
    public float StartRectWidth = 55;
    public float AdditionalEndRectWidth = 90;

    protected Sequence _sequence;
    private AnimationCurve _defaultCurve;

    private void Start()
    {
        var f1 = new Keyframe(0, 0, 0, 0);
        var f2 = new Keyframe(1, 1, 0, 0);
        _defaultCurve = new AnimationCurve(f1, f2);
    }

    public void Show(string name, string message)
    {
        if (string.IsNullOrEmpty(message))
        {
            Debug.Log("Error. Chat phrase not found.");
            return;
        }

        if (_sequence != null)
        {
            _sequence.Kill();
        }

        if (name != null && message != null)
        {
            // With a name present, the balloon reads as "Name: phrase"; the space goes on the
            // message and the colon on the name.
            message = " " + message;
        }

        TextMesh1.text = name == null ? string.Empty : name + ":";
        TextMesh2.text = message == null ? string.Empty : message;

        var startSizeDelta = BalloonsRect.sizeDelta;
        startSizeDelta.x = StartRectWidth;

        var endSizeDelta = startSizeDelta;
        // The final width grows with the text: with the default 90 and preferred widths of 40 and
        // 120, it is 90 + 40 + 120 = 250.
        endSizeDelta.x = AdditionalEndRectWidth + TextMesh1.preferredWidth + TextMesh2.preferredWidth;

        var seq1 = DOTween.Sequence();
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
        // Width starts growing at 0.06 s, while the pop is already under way, and finishes at
        // 0.143 s.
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
        // Fires after the 4.826 s fade-out has ended; it is skipped if the sequence is killed
        // first.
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
