/*
 * Plays DOTween animations of the card deck through the dealing phases: flying in for choosing the
 * dealer by aces, leaving after that, sliding in from the dealer's side, laying down the trump,
 * and hiding. Every method except PlayDistributionSetTrump first kills the tweens registered
 * through AddTweenInList, so a new phase cuts off the previous one. Seat positions come from the
 * anchor and from CameraScaler's screen size in units. Callers get control back through the
 * callbacks they pass.
 */
using UnityEngine;
using DG.Tweening;

public class DeckAnimation : AnimationKiller
{
    public Transform TablePosition;
    /// <summary>
    /// The curve is built in Start, so the public methods rely on Start having run.
    /// </summary>
    private AnimationCurve _defaultCurve;

    private 
    void Start()
    {
        Keyframe k1 = new Keyframe();
        k1.time = 0;
        k1.value = 0;
        k1.inTangent = 0;
        k1.outTangent = 0;

        Keyframe k2 = new Keyframe();
        k2.time = 1;
        k2.value = 1;
        k2.inTangent = 0;
        k2.outTangent = 0;

        // Zero tangents at both keys make an ease-in-out curve, so motion starts and ends at zero
        // speed.
        _defaultCurve = new AnimationCurve(new Keyframe[] { k1, k2 });
    }

    public void DistributionOnAceStart(Anchor dealerAnchor, TweenCallback OnComplete)
    {
        KillAllAnimations();

        float posX = 0f;
        float posY = 0f;
        float rotZ = 0f;

        // These resting spots match PlayDistributionStart's end positions except for z. Bot
        // example: WidhtInUnit 1280 gives x = -(640 - 293) = -347. An unlisted anchor leaves the
        // target at x 0, y 0 with no rotation.
        switch (dealerAnchor)
        {
            case Anchor.Bot:
                posX = -(CameraScaler.WidhtInUnit / 2f - 160f - 90f - 43f);
                posY = -245f;
                rotZ = 0f;
                break;

            case Anchor.Left:
                posX = -(CameraScaler.WidhtInUnit / 2f + 60f);
                posY = 20f;
                rotZ = -90f;
                break;

            case Anchor.Top:
                posX = 43f;
                posY = CameraScaler.HeightInUnit / 2f + 60f;
                rotZ = 180f;
                break;

            case Anchor.Right:
                posX = CameraScaler.WidhtInUnit / 2f + 60f;
                posY = -20f;
                rotZ = 90f;
                break;

            default:
                break;
        }

        Vector3 tablePosition = new Vector3(posX, posY, -200f);
        Vector3 startAngle = new Vector3(0f, 0f, 0f);
        Vector3 tableAngle = new Vector3(0f, 0f, rotZ);

        Vector3 deckScaleMain = 0.547f * Vector3.one;
        Vector3 deckScaleTable = 1.0f * Vector3.one;

        transform.position = new Vector3(770f, 0f, -250f);
        // The rotation is built from startAngle, which is all zeros, so this just resets the
        // rotation to identity.
        transform.rotation = Quaternion.Euler(startAngle);
        transform.localScale = deckScaleMain;

        // From 1.44 s the deck flies to the centre over 0.8 s. From 2.44 s it moves, turns and
        // grows to the dealer's spot in 0.56 s, ending at 3.0 s.
        Sequence seq = DOTween.Sequence();
        seq.Insert(1.44f, transform.DOMove(new Vector3(0f, 0f, -200f), 0.79999995f).SetEase(_defaultCurve));
        seq.Insert(2.44f, transform.DOMove(tablePosition, 0.56f).SetEase(_defaultCurve));
        seq.Insert(2.44f, transform.DORotate(tableAngle, 0.56f).SetEase(_defaultCurve));
        seq.Insert(2.44f, transform.DOScale(deckScaleTable, 0.56f).SetEase(_defaultCurve));
        seq.SetAutoKill();

        //звук
        seq.InsertCallback(1.68f, () =>
        {
            PlaySound("deck center");
        });

        // OnComplete fires at 3.04 s, just after the last tween ends.
        seq.InsertCallback(3.04f, OnComplete);
        seq.Play();
        AddTweenInList(seq);
    }

    public void DistributionOnAceEnd(Anchor dealerAnchor, TweenCallback OnComplete)
    {
        KillAllAnimations();

        float posX = 0f;
        float posY = -460f;
        float posZ = 0f;

        // The deck moves 140 units past the dealer's screen edge and keeps its other coordinate.
        // An unlisted anchor sends it to (0, -460, 0).
        switch (dealerAnchor)
        {
            case Anchor.Bot:
                posX = transform.position.x;
                posY = -(CameraScaler.HeightInUnit / 2f + 140f);
                posZ = -200f;
                break;

            case Anchor.Left:
                posX = -(CameraScaler.WidhtInUnit / 2f + 140f);
                posY = transform.position.y;
                posZ = -200f;
                break;

            case Anchor.Right:
                posX = CameraScaler.WidhtInUnit / 2f + 140f;
                posY = transform.position.y;
                posZ = -200f;
                break;

            case Anchor.Top:
                posX = transform.position.x;
                posY = CameraScaler.HeightInUnit / 2f + 140f;
                posZ = -200f;
                break;

            default:
                break;
        }

        Sequence seq = DOTween.Sequence();
        // There is a one-second pause, then a 0.68 s move. The shuffle sound plays as the move
        // starts, and OnComplete fires at 2 s, after the move ends at 1.68 s.
        seq.AppendInterval(60f / 60f);
        seq.Append(transform.DOMove(new Vector3(posX, posY, posZ), 0.68f).SetEase(_defaultCurve));

        seq.InsertCallback(60f / 60f, () =>
        {
            PlaySound("deck shuffle");
        });

        seq.InsertCallback(2f, OnComplete);
        seq.SetAutoKill();
        seq.Play();
        AddTweenInList(seq);
    }

    public void PlayHide()
    {
        KillAllAnimations();
        Vector3 pos = transform.position;
        // The deck keeps its x and moves to y 520, z 0 over 0.72 s, with no callback.
        Tweener hideTween = transform.DOMove(new Vector3(pos.x, 520f, 0f), 0.71999997f).SetEase(_defaultCurve);
        hideTween.SetAutoKill();
        hideTween.Play();
        AddTweenInList(hideTween);
    }

    public void PlayDistributionStart(Anchor dealerAnchor, TweenCallback OnComplete)
    {
        KillAllAnimations();
        Vector3 startPos = Vector3.zero;
        Vector3 endPos = Vector3.zero;
        float angle = 0f;
        Vector3 scale = 1f * Vector3.one;

        // Each case starts 140 units beyond the dealer's edge and slides in to 60 beyond it, the
        // resting spot DistributionOnAceStart uses. The start matches DistributionOnAceEnd's end
        // in x and y.
        switch (dealerAnchor)
        {
            case Anchor.Bot:
                startPos.x = -(CameraScaler.WidhtInUnit / 2f - 160f - 90f - 43f);
                startPos.y = -(CameraScaler.HeightInUnit / 2f + 140f);
                startPos.z = -250f;

                endPos.x = -(CameraScaler.WidhtInUnit / 2f - 160f - 90f - 43f);
                endPos.y = -245f;
                endPos.z = -250f;
                angle = 0f;
                break;

            case Anchor.Left:
                startPos.x = -(CameraScaler.WidhtInUnit / 2f + 140f);
                startPos.y = 20f;
                startPos.z = -250f;

                endPos.x = -(CameraScaler.WidhtInUnit / 2f + 60f);
                endPos.y = 20f;
                endPos.z = -250f;
                angle = -90f;
                break;

            case Anchor.Top:
                startPos.x = 43;
                startPos.y = CameraScaler.HeightInUnit / 2f + 140f;
                startPos.z = -250f;

                endPos.x = 43f;
                endPos.y = CameraScaler.HeightInUnit / 2f + 60f;
                endPos.z = -250f;
                angle = 180f;
                break;

            case Anchor.Right:
                startPos.x = CameraScaler.WidhtInUnit / 2f + 140f;
                startPos.y = -20f;
                startPos.z = -250f;

                endPos.x = CameraScaler.WidhtInUnit / 2f + 60f;
                endPos.y = -20f;
                endPos.z = -250f;
                angle = 90f;
                break;

            default:
                break;
        }

        // Rotation, position and scale are set at once, so the deck jumps from wherever it was
        // before sliding.
        transform.rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));
        transform.position = startPos;
        transform.localScale = scale;

        Tweener move = transform.DOMove(endPos, 0.68f).SetEase(_defaultCurve);
        move.SetAutoKill();
        move.OnComplete(OnComplete);
        move.Play();
        AddTweenInList(move);
    }

    /// <summary>
    /// From 0 to 0.48 s the deck returns to the unrotated centre, and callbackCardSetTrump fires.
    /// From 1.12 to 1.6 s it moves to TablePosition and turns to -5 degrees, shrinking to 0.52 from
    /// 1.4 s. A random jolt from 1.6 to 1.76 s ends the sequence, and callbackOnComplete fires when
    /// it finishes.
    /// </summary>
    public void PlayDistributionSetTrump(TweenCallback callbackCardSetTrump, TweenCallback callbackOnComplete)
    {
        // The final jolt is offset by 6 to 12 units on each axis, so the deck lands slightly
        // differently each time.
        float Amplitude_x = UnityEngine.Random.Range(6f, 12f);
        float Amplitude_y = UnityEngine.Random.Range(6f, 12f);

        // This is added to the -5 degree table turn, giving a final z rotation between -7 and -6
        // degrees.
        float extraTilt = UnityEngine.Random.Range(-2f, -1f);

        Vector3 posStart = new Vector3(0.0f, 0.0f, -200f);
        Vector3 posTable = TablePosition.position;
        Vector3 rotStart = new Vector3(0.0f, 0.0f, 0.0f);
        Vector3 rotTable = new Vector3(0.0f, 0.0f, -5.0f);
        Vector3 rotTableCorrect = new Vector3(0.0f, 0.0f, -5.0f + extraTilt);

        Sequence seq = DOTween.Sequence();
        seq.Insert(0f, transform.DOMove(posStart, 0.48f).SetEase(_defaultCurve));
        seq.Insert(1.12f, transform.DOMove(posTable, 0.48f).SetEase(_defaultCurve));
        seq.Insert(1.5999999f, transform.DOMove(posTable + new Vector3(Amplitude_x, Amplitude_y, 0f), 0.16f).SetEase(_defaultCurve));
        seq.Insert(0f, transform.DORotate(rotStart, 0.48f).SetEase(_defaultCurve));
        seq.Insert(1.12f, transform.DORotate(rotTable, 0.48f).SetEase(_defaultCurve));
        seq.Insert(1.5999999f, transform.DORotate(rotTableCorrect, 0.16f).SetEase(_defaultCurve));
        seq.Insert(1.4f, transform.DOScale(0.52f, 0.19999999f).SetEase(_defaultCurve));
        seq.InsertCallback(0.48f, callbackCardSetTrump);
        seq.SetAutoKill();

        //звук
        seq.InsertCallback(0f, () =>
        {
            PlaySound("deck center");
        });

        //звук
        seq.InsertCallback(1.48f, () =>
        {
            PlaySound("deck drop");
        });

        seq.OnComplete(callbackOnComplete);
        seq.Play();
        AddTweenInList(seq);
    }

    private void PlaySound(string clipName)
    {
        Singleton<Managers>.Instance.Audio.PlaySound(clipName, -1f, 0f);
    }
}
