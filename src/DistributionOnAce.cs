/*
 * Deals cards face down to per-anchor table slots, then slides this holder toward the last
 * recorded anchor and returns the cards to the pool. ReceiveFirstCard opens a round, and each
 * ReceiveCard overwrites the stored anchor that TakeCardsAway later reads. The take-away tween is
 * registered through AddTweenInList.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DistributionOnAce : AnimationKiller
{
    public Transform FirstCardPosition;
    public Transform[] CardOnTablePositions;

    private List<Card> _cards;
    private Anchor _destinationAnchor;

    void Start()
    {
        _cards = new List<Card>();
    }

    /// <summary>
    /// Starts a new round: a pending take-away of the previous round is killed, and its cards go
    /// back to the pool first.
    /// </summary>
    public void ReceiveFirstCard(Card card, Anchor dealerAnchor)
    {
        KillAllAnimations();
        ReturnCardsToPool();

        _cards.Add(card);
        card.IsOpened = false;
        
        // Parenting to this transform lets the single move in TakeCardsAway carry every dealt card
        // with it.
        card.transform.parent = transform;

        var parameters = new CardAnimation.CardAnimationParams();
        parameters.AnimationName = "card drop on ace first";
        parameters.StartAnchor = dealerAnchor;
        parameters.DestinationPosition = FirstCardPosition.position;

        card.CardAnimation.PlayAnimation(parameters);
    }

    public void ReceiveCard(Card card, Anchor dealerAnchor, Anchor destinationAnchor, float delay)
    {
        // Only the anchor from the latest call is kept for TakeCardsAway.
        _destinationAnchor = destinationAnchor;

        _cards.Add(card);
        card.IsOpened = false;

        card.transform.parent = transform;

        var parameters = new CardAnimation.CardAnimationParams();
        parameters.AnimationName = "card drop on ace";
        parameters.StartAnchor = dealerAnchor;
        parameters.EndAnchor = destinationAnchor;
        parameters.Delay = delay;
        // The slot is found by the enum's integer value. Each card sits 0.1 lower in z per card
        // held, so the third card in the list is offset by -0.3.
        parameters.DestinationPosition = CardOnTablePositions[(int)destinationAnchor].position + new Vector3(0, 0, -0.1f * _cards.Count);

        card.CardAnimation.PlayAnimation(parameters);
    }

    public void TakeCardsAway(float duration, float delay)
    {
        // Both keys have zero tangents, which gives a linear ramp from 0 to 1 that eases in and
        // out.
        Keyframe key = new Keyframe(0, 0, 0, 0);
        Keyframe key2 = new Keyframe(1, 1, 0, 0);
        AnimationCurve curve = new AnimationCurve(key, key2);

        // If the anchor matches none of the cases, the target stays at (0, -460, 0).
        float x = 0, y = -460, z = 0;
        switch (_destinationAnchor)
        {
            // Each target lies half the CameraScaler height or width plus 490 units out on the
            // anchor's side. The other axis keeps the holder's current value, and z is -200.
            case Anchor.Bot:
                x = transform.position.x;
                y = -(CameraScaler.HeightInUnit / 2 + 490);
                z = -200;
                break;
            case Anchor.Left:
                x = -(CameraScaler.WidhtInUnit / 2 + 490);
                y = transform.position.y;
                z = -200;
                break;
            case Anchor.Right:
                x = (CameraScaler.WidhtInUnit / 2 + 490);
                y = transform.position.y;
                z = -200;
                break;
            case Anchor.Top:
                x = transform.position.x;
                y = (CameraScaler.HeightInUnit / 2 + 490);
                z = -200;
                break;
        }

        Vector3 destinationPosition = new Vector3(x, y, z);

        var sequence = DOTween.Sequence();
        sequence.Append(transform.DOMove(destinationPosition, duration).SetEase(curve));
        // The cards return to the pool only once the move has finished.
        sequence.OnComplete(ReturnCardsToPool);
        sequence.SetDelay(delay);
        sequence.SetAutoKill();
        sequence.Play();

        AddTweenInList(sequence);
    }

    /// <summary>
    /// Also runs as the tween's completion callback. A null list, as before Start, is only
    /// replaced. Swapping in a new list keeps a later call from returning the same cards twice.
    /// </summary>
    private void ReturnCardsToPool()
    {
        if (_cards == null)
        {
            _cards = new List<Card>();
            return;
        }

        foreach (var card in _cards)
        {
            card.SetDefaultState();
            card.GetComponent<PoolObject>().ReturnToPool();
        }

        _cards = new List<Card>();
    }

    public void SetDefaultState()
    {
        KillAllAnimations();

        CancelInvoke();

        ReturnCardsToPool();
    }
}
