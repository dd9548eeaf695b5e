/*
 * Keeps the cards lying on the table in the current trick, with one placement point per seat
 * anchor. ReceiveHitCard animates each played card to its seat at a falling z depth, and GrabTrick
 * hands the list to the last-trick display. SetCards rebuilds the table from saved values using
 * pooled cards. The depth counter is shared, so cards played after SetCards continue the stacking
 * order.
 */
using System.Collections.Generic;
using UnityEngine;

public class CardsOnTable : MonoBehaviour
{
    public Transform BotPosition;
    public Transform LeftPosition;
    public Transform TopPosition;
    public Transform RightPosition;

    public int CardsCount
    {
        get
        {
            // This returns zero before Start has created the list.
            return _cards != null ? _cards.Count : 0;
        }
    }

    /// <summary>
    /// This is filled in Start, and the other methods index it by anchor assuming Start has run.
    /// </summary>
    protected Dictionary<Anchor, Transform> _anchor_cardPosition;
    protected List<Card> _cards;

    private Anchor _grabAnchor;

    /// <summary>
    /// This is the z offset for the next card: it starts at 10 and drops by 2 per card.
    /// </summary>
    private float _cardDepth = 10f;
    private float _cardDepthStep = 2f;
    private float _cardDepthStart = 10f;

    private void Start()
    {
        _cards = new List<Card>();

        _anchor_cardPosition = new Dictionary<Anchor, Transform>();
        _anchor_cardPosition.Add(Anchor.Bot, BotPosition);
        _anchor_cardPosition.Add(Anchor.Left, LeftPosition);
        _anchor_cardPosition.Add(Anchor.Top, TopPosition);
        _anchor_cardPosition.Add(Anchor.Right, RightPosition);
    }

    public void ReceiveHitCard(Card card, Anchor anchor)
    {
        // The first card of a trick restarts the depth, so stacking does not keep falling across
        // tricks.
        if (_cards.Count == 0)
        {
            _cardDepth = _cardDepthStart;
        }

        _cards.Add(card);
        card.transform.parent = _anchor_cardPosition[anchor];

        CardAnimation.CardAnimationParams par = new CardAnimation.CardAnimationParams();
        par.AnimationName = anchor == Anchor.Bot ? "hit card main player" : "hit card other player";
        par.StartAnchor = anchor;
        par.JokerOption = card.Value.Option;
        // A PutUnder card gets 8 more z than its step, for example 18 instead of 10 for the first
        // card.
        par.DestinationPosition = _anchor_cardPosition[anchor].position + new Vector3(0, 0, card.Value.Option == JokerOption.PutUnder ? _cardDepth + 8f : _cardDepth);
        par.DestinationScale = GameConstants.CardsOnTableScale052;
        card.CardAnimation.PlayAnimation(par);
        _cardDepth -= _cardDepthStep;
    }

    public void GrabTrick(Anchor anchor)
    {
        _grabAnchor = anchor;
        JokerGame.Instance.LastTrick.GrabTrick(_cards, _grabAnchor);
        // A new list is created rather than calling Clear, because LastTrick received the old list
        // object itself.
        _cards = new List<Card>();
    }

    public void SetCards(List<CardValue> cardValues)
    {
        ReturnCardsToPool();
        // This sets the depth the next played card will use. For example, two restored cards leave
        // 10 - 4 = 6, as if they had been played normally.
        _cardDepth = _cardDepthStart - cardValues.Count * _cardDepthStep;

        if (cardValues.Count == 0)
        {
            return;
        }

        int firstPosition = GameHelper.CalcFirstDroppedOnTableCardPosition(cardValues).Status;
        // This maps the status onto seats 1 to PlayersCount; with 4 players, status 6 becomes 2.
        firstPosition = (firstPosition - 1) % GameConstants.PlayersCount + 1;

        _cards = new List<Card>();
        for (int i = 0; i < cardValues.Count; i++)
        {
            CardValue value = cardValues[i];
            GameObject go = PoolManager.GetObject("Card");
            Card card = go.GetComponent<Card>();
            card.SetDefaultState();
            card.SetValue(value);
            card.IsOpened = true;
            // Restored cards are not valid, so CardDrag ignores them.
            card.IsValid = false;
            card.CardAnimation.CurrentMeshState = CardAnimation.MeshState.DoubleSided;

            int position = (value.Status - 1) % GameConstants.PlayersCount + 1;
            Anchor anchor = JokerGame.Instance.GetPlayer(position).Anchor;
            card.transform.parent = _anchor_cardPosition[anchor];
            // PutUnder cards get yaw 0 instead of 180, and every card gets a random tilt within ±4
            // degrees.
            card.transform.localRotation = Quaternion.Euler(0f, card.Value.Option == JokerOption.PutUnder ? 0 : 180f, Random.Range(-4f, 4f));
            card.transform.position = _anchor_cardPosition[anchor].position + new Vector3(0f, 0f, _cardDepthStart + CalcDepth(position, firstPosition));
            card.transform.localScale = Vector3.one * GameConstants.CardsOnTableScale052;

            _cards.Add(card);
        }
    }

    /// <summary>
    /// Depth is counted in seats forward from the first player, wrapping round. Example with 4
    /// players and first seat 3: seat 3 gets 0, seat 4 gets -2, and seat 1 gets -(1 + 4 - 3) * 2 =
    /// -4.
    /// </summary>
    private float CalcDepth(int position, int firstPosition)
    {
        if (position == firstPosition)
        {
            return 0;
        }
        else if (position > firstPosition)
        {
            return -(position - firstPosition) * _cardDepthStep;
        }
        else
        {
            return -(position + GameConstants.PlayersCount - firstPosition) * _cardDepthStep;
        }
    }

    public void SetDefaultState()
    {
        ReturnCardsToPool();
    }

    private void ReturnCardsToPool()
    {
        // The list is null before Start.
        if (_cards != null)
        {
            foreach (Card card in _cards)
            {
                card.SetDefaultState();
                card.GetComponent<PoolObject>().ReturnToPool();
            }
        }

        _cards = new List<Card>();
    }
}
