/*
 * Flies a gift sprite from this object's position to a destination, growing it in flight, holds it
 * there, then fades it while sliding it down and destroys it. Each LaunchMessage creates its own
 * prefab copy inside a new empty container under RootTransform. The container carries the flight
 * and the final slide, while the copy inside it carries the scale, colour and sideways offsets. No
 * state is kept between calls, so several gifts can be in flight at once. Destroying the container
 * at the end also removes the copy.
 */
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class GiftMessageAnimator : MonoBehaviour
{
    public GameObject MessagePrefab;
    public RectTransform RootTransform;
    private AnimationCurve _defaultCurve;
    public SpriteDictionary SmilesDict;
    public float DestinationScale = 1.75f;
    public float StayDelay = 5;
    public float SpeedParam = 600;

    private void Start()
    {
        var f1 = new Keyframe(0, 0, 0, 0);
        var f2 = new Keyframe(1, 1, 0, 0);
        _defaultCurve = new AnimationCurve(f1, f2);
    }

    public void LaunchMessage(string codename, Vector3 Destination)
    {
        var go = Instantiate(MessagePrefab);
        go.SetActive(true);
        // The copy is already created and active at this point, so on a missing sprite it is
        // destroyed to leave nothing behind.
        var sprite = SmilesDict.GetSprite(codename);
        if (sprite == null)
        {
            Debug.Log("Error. Gift not found");
            Destroy(go);
            return;
        }

        go.GetComponent<Image>().sprite = sprite;

        var rectTr = go.GetComponent<RectTransform>();

        GameObject container = new GameObject();

        var containerTr = container.transform;
        containerTr.SetParent(RootTransform);
        containerTr.position = transform.position;
        // Last sibling puts the gift after the other children of RootTransform, so it draws above
        // them.
        containerTr.SetAsLastSibling();

        rectTr.SetParent(containerTr);
        rectTr.position = transform.position;
        rectTr.localScale = Vector3.one * .01f;

        var OriginPos = transform.position;

        var distance = (container.transform.position - Destination).magnitude;
        // Flight time scales with distance: 300 units at SpeedParam 600 takes 0.5 s, and under 1
        // unit it is fixed at 1 s.
        var flyTime = 1f;
        if (distance < 1) flyTime = 1;
        else flyTime = distance / SpeedParam;

        float deformations = 5;
        Debug.Log($"distance: {distance}, flyTime: {flyTime}");


        var flyCurve = DOTween.Sequence();
        flyCurve.Append(containerTr.DOMove(Destination, flyTime)
                         .SetEase(Ease.InOutBack));

        var linearDeformations = DOTween.Sequence();
        float x = Mathf.Abs(Destination.x - OriginPos.x), y = Mathf.Abs(Destination.y - OriginPos.y);
        // The copy bows sideways to the main direction of travel. For x = 400 and y = 100 it dips
        // to local Y -80 in the first half of the flight and returns in the second.
        if (y > x)
        {
            linearDeformations
                .Append(rectTr.DOLocalMoveX(y / deformations, flyTime / 2)
                    .SetEase(_defaultCurve));

            linearDeformations
                .Append(rectTr.DOLocalMoveX(0, flyTime / 2)
                    .SetEase(_defaultCurve));
        }
        else
        {
            linearDeformations
                .Append(rectTr.DOLocalMoveY(-x / deformations, flyTime / 2)
                    .SetEase(_defaultCurve));

            linearDeformations
                .Append(rectTr.DOLocalMoveY(0, flyTime / 2)
                    .SetEase(_defaultCurve));
        }

        // Grows to normal size in the first 30% of the flight, then to DestinationScale for the
        // rest.
        var scaleSeq = DOTween.Sequence();
        scaleSeq.Append(rectTr.DOScale(Vector3.one, flyTime * 0.3f));
        scaleSeq.Append(rectTr.DOScale(Vector3.one * DestinationScale, flyTime * 0.7f));

        var colorSeq = DOTween.Sequence();
        colorSeq.Append(go.GetComponent<Image>().DOColor(new Color(1, 1, 1, 0), 0.5f));

        var containerSeq = DOTween.Sequence();
        containerSeq.Append(containerTr.DOMove(Destination + new Vector3(0f, -25f, 0f), 0.5f));

        var seq = DOTween.Sequence();
        seq.Insert(0, flyCurve);
        seq.Insert(0, scaleSeq);
        // AppendInterval adds the stay after the flight, so the fade and slide start at flyTime +
        // StayDelay. With 0.5 s and 5 s, the whole run ends at 6 s.
        seq.AppendInterval(StayDelay);
        seq.Insert(StayDelay + flyTime, colorSeq);
        seq.Insert(StayDelay + flyTime, containerSeq);
        seq.OnComplete(() =>
        {
            Destroy(container);
        });
        seq.SetAutoKill();
        seq.Play();
    }
}
