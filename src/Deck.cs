/*
 * Deals animated card objects for two phases. The first is a face-down deal that stops at the
 * first ace; the second deals into hands and then flips a trump or hands off to a split. Each
 * phase starts from SetDefaultState, takes deckLength cards from PoolManager into the _cards queue
 * and lays them out; cards then leave the queue front first. Steps are chained through
 * DeckAnimation callbacks and Invoke calls by method name, so those names must match. CancelInvoke
 * in SetDefaultState and SetCards drops any pending step. Seats come from CardValue.Status,
 * wrapping from PlayersCount back to 1.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;

public class Deck : MonoBehaviour 
{
	#region Public Variables

	public DeckAnimation DeckAnimation;
	public Transform TablePosition;

	#endregion

	#region Private Variables

	private Queue<Card> _cards;
	private Vector3 _lastCardLocalPosition;
	private Vector3 _lastCardLocalRotaion;
	public DeckShadowStay DeckShadowStay1;
	public DeckShadowStay DeckShadowStay2;

	private int _deckLength;
	private List<CardValue> _table;
	private CardValue _firstCardOnAce;
	private int _dealerOnAcePosition;
	private Anchor _dealerAnchor;
	private Anchor _gameLeaderAnchor;

	private List<CardValue> _hands;
	private CardValue _trump;
	private CardSuit _trumpSuit;
	private int _dealer;

	#endregion

	#region At Beginning of Distribution Part

	/// <summary>
	/// The queue needs at least one card for the dealer plus one for each table card dealt up to
	/// the ace.
	/// </summary>
	public void RunDistributionOnAce(int deckLength, List<CardValue> table, CardValue firstCardOnAce) {
		SetDefaultState();
		SetStayShadowState(false);

		_deckLength = deckLength;
		_table = table;
		_firstCardOnAce = firstCardOnAce;
		// The dealer is the seat before the first table card's owner: a first Status of 3 gives (3
		// - 2) % PlayersCount + 1 = 2.
		_dealerOnAcePosition = (table[0].Status - 1 - 1) % GameConstants.PlayersCount + 1;
		_dealerAnchor = JokerGame.Instance.GetPlayer(_dealerOnAcePosition).Anchor;

		GetCardsFromPool(_deckLength);
		LocateCards();
		PlayAnimationDistributionOnAceStart();
	}

	private void PlayAnimationDistributionOnAceStart()
	{
		JokerGame.Instance.StatusBar.AddMessage(I2.Loc.LocalizationManager.GetTermTranslation("StatusBar/DistributionOnAce"));
		DeckAnimation.DistributionOnAceStart(_dealerAnchor, DistributionOnAceDropCards);
	}

	/// <summary>
	/// Cards go out 0.55 s apart after a 0.5 s lead, and the loop stops at the first ace, whose
	/// seat becomes the game leader. With the ace third, the delays are 0.5, 1.05 and 1.6 s, and
	/// the end step runs at 1.6 + 1.55 = 3.15 s.
	/// </summary>
	private void DistributionOnAceDropCards()
	{
		float additionalDelay = 0f;
		Card card = _cards.Dequeue();
		card.IsOpened = false;
		card.SetValue(_firstCardOnAce);
		JokerGame.Instance.StatusBar.AddMessage(string.Format(I2.Loc.LocalizationManager.GetTermTranslation("StatusBar/DistributionOnAceDealer"),
			JokerGame.Instance.GetPlayer(_dealerOnAcePosition).UserItem.ScreenName));
		JokerGame.Instance.DistributionOnAce.ReceiveFirstCard(card, _dealerAnchor);
		Debug.Log("first card on ace: " + _firstCardOnAce.GetCode());
		additionalDelay += 0.5f;

		for (int i = 0; i < _table.Count; i++)
		{
			Card c = _cards.Dequeue();
			CardValue cardValue = _table[i];
			c.IsOpened = false;
			c.SetValue(cardValue);
			// Wraps Status to a seat: with N players, Status N + 2 gives (N + 1) % N + 1 = 2.
			int position = (cardValue.Status - 1) % GameConstants.PlayersCount + 1;
			Anchor anchor = JokerGame.Instance.GetPlayer(position).Anchor;

			JokerGame.Instance.DistributionOnAce.ReceiveCard(c, _dealerAnchor, anchor, additionalDelay);
			if (cardValue.Rank == CardRank.rank_A)
			{
				_gameLeaderAnchor = anchor;
				Debug.Log("cardValue.Rank == CardRank.rank_A, _gameLeaderAnchor: " + _gameLeaderAnchor);
				break;
			}
			additionalDelay += 0.55f;
		}

		Invoke("PlayAnimationDistributionOnAceEnd", additionalDelay + 1 + 0.55f);
	}

	private void PlayAnimationDistributionOnAceEnd()
	{
		JokerGame.Instance.DistributionOnAce.TakeCardsAway(1f, 0.68f);
		DeckAnimation.DistributionOnAceEnd(_gameLeaderAnchor, OnCompleteAnimationDistributionOnAce);
	}

	private void OnCompleteAnimationDistributionOnAce()
	{
		Debug.Log("Deck: OnCompleteDistributionOnAceAnimation time: " + Time.time);
		JokerGame.Instance.GetDistribution();
	}



	public void DistributionStart(int deckLength, List<CardValue> hands, CardSuit trumpSuit, CardValue trump, int dealer, Anchor dealerAnchor) {
		Debug.Log("Deck: RunDistribution. dealer: " + dealer +
			", dealerAnchor: " + dealerAnchor + ", deckLength: " + deckLength);

		SetDefaultState();
		SetStayShadowState(false);
		_deckLength = deckLength;
		_hands = hands;
		_trump = trump;
		_trumpSuit = trumpSuit;
		_dealer = dealer;
		_dealerAnchor = dealerAnchor;

		GetCardsFromPool(_deckLength);
		LocateCards();

		DeckAnimation.PlayDistributionStart(_dealerAnchor, OnCompleteDistributionStart);
	}

	/// <summary>
	/// Reuses the queue, dealer, dealer anchor and trump left by the last DistributionStart and
	/// takes only new hand values, so it must follow one with no reset in between.
	/// </summary>
	public void DistributionContinue(List<CardValue> hands, CardSuit trumpSuit) {
		Debug.Log("Deck: DistributionContinue");
		SetStayShadowState(false);
		_hands = hands;
		_trumpSuit = trumpSuit;
		GiveCardsToHands(0.75f);
	}

	private void OnCompleteDistributionStart() {
		GiveCardsToHands();
	}

	/// <summary>
	/// Seats are visited from the one after the dealer, and count is read before the loop because
	/// GetCardValueFromHand shrinks _hands. With the dealer at seat N, the first card goes to seat
	/// 1. Three cards leave at 0, 0.2 and 0.4 s, and the completion step runs at 0.6 s, plus
	/// additionalDelay.
	/// </summary>
	private void GiveCardsToHands(float additionalDelay = 0) {
		int count = _hands.Count;
		int computedPosition = _dealer;
		float delay = additionalDelay;
		for (int i = 0; i < count; i++) {
			computedPosition++;
			computedPosition = (computedPosition - 1) % GameConstants.PlayersCount + 1;
			Card card = _cards.Dequeue();
			CardValue cardValue = GetCardValueFromHand(computedPosition);
			card.SetValue(cardValue);
			JokerGame.Instance.GetPlayer(computedPosition).Hand.ReceiveDistributedCard(card, _dealerAnchor, i, delay);
			delay += 0.2f;
		}
		Invoke("OnCompleteGiveCardsInHands", delay);
	}

	/// <summary>
	/// With a trump card, the trump is flipped. Without one, a default trump suit runs the first
	/// split part (grab at 1.6 s, finish at 3.1 s). Any other suit runs the second part after 1.2
	/// s, and the deck moves to the position SetDefaultState uses.
	/// </summary>
	private void OnCompleteGiveCardsInHands() {
		if (_trump != null) {
            Debug.Log("OnCompleteGiveCardsInHands usual");
            DeckAnimation.PlayDistributionSetTrump(FlipTrumpCard, OnCompleteDistributionSetTrump);
		} else {
			if (_trumpSuit == default(CardSuit)) {
                Debug.Log("OnCompleteGiveCardsInHands first part");
                Invoke("GrabDistributedCardsSplit", 1.60f);
				Invoke("DistributionSplitDone", 3.10f);
			} else {
                Debug.Log("OnCompleteGiveCardsInHands secont part");
                Invoke("DistributionSplitDoneSecondPart", 1.20f);
				transform.position = new Vector3(0f, 2000f, 0f);
			}
		}
	}

	private void FlipTrumpCard() {
		if (_trump == null) {
			Debug.LogError("Deck error: trump is null");
			return;
		}
		// The trump is the front card. Peek leaves it in the queue, so it still counts toward the
		// shadow size.
		Card card = _cards.Peek();
		card.SetValue(_trump);
		card.IsOpened = true;

		CardAnimation.CardAnimationParams cardAnimationParams = new CardAnimation.CardAnimationParams();
		cardAnimationParams.AnimationName = "set trump";
		card.CardAnimation.PlayAnimation(cardAnimationParams);
	}

	/// <summary>
	/// Cards are grabbed at once, DistributionDone runs 1.5 s later, and the resting-deck shadows
	/// turn on.
	/// </summary>
	private void OnCompleteDistributionSetTrump() {
		Invoke("DistributionDone", 1.50f);
		JokerGame.Instance.GrabDistributedCards(_trumpSuit);
		SetStayShadowState(true);
	}

	private void DistributionDone() {
		Debug.Log("Deck: DistributionDone");
		JokerGame.Instance.SendDistributionDone();
	}

	private void GrabDistributedCardsSplit() {
		JokerGame.Instance.GrabDistributedCards(_dealer, _trumpSuit);
	}

	private void DistributionSplitDone() {
		Debug.Log("Deck: DistributionSplitDone");
		JokerGame.Instance.DistributionSplitDone(_dealer, _trumpSuit);
	}

	private void DistributionSplitDoneSecondPart() {
        Debug.Log("Deck: DistributionDone split second part");
        JokerGame.Instance.SendDistributionDone();
		JokerGame.Instance.GrabDistributedCards(_trumpSuit);
	}

	/// <summary>
	/// Takes the first value whose Status equals the seat and removes it, so repeated seats get
	/// their cards in list order; returns null when the seat has none left.
	/// </summary>
	private CardValue GetCardValueFromHand(int position) {
		for (int i = 0; i < _hands.Count; i++) {
			if (_hands[i].Status == position) {
				CardValue cardValue = _hands[i];
				_hands.RemoveAt(i);
				return cardValue;
			}
		}
		return null;
	}

	#endregion

	#region At Hide Part

	public void Hide(){

		if (_cards == null) {
			return;
		}

		if (_cards.Count == 0) {
			return;
		}

        DeckAnimation.PlayHide();
	}

	#endregion

	#region Base
	private void GetCardsFromPool(int deckLength) {
		ReturnCardsToPool();
		_cards = new Queue<Card>();

		for (int i = 0; i < deckLength; ++i) {
			GameObject cardObject = PoolManager.GetObject("Card");
		    Card card = cardObject.GetComponent<Card>();
			card.SetDefaultState();
		    _cards.Enqueue(card);
		}
	}

	/// <summary>
	/// Queue order sets depth: counter runs from 1 - count to 0, so the front card gets the lowest
	/// z and the last card gets z = 0. For that last card posX is 0 and only the random ±5 offset
	/// remains. Earlier cards spread along x by counter / 2 plus a sine term, and each card turns
	/// 0.12° further than the one before, plus up to ±0.7° of jitter.
	/// </summary>
	private void LocateCards() {

		if (_cards == null) {
			return;
		}

		int cardCount = _cards.Count;
		int counter = -cardCount;
		transform.localRotation = Quaternion.identity;

		foreach (Card card in _cards) {
			++counter;
			card.IsOpened = false;
			card.IsValid = false;

			float angle = 360f / cardCount;
			float rotZ1 = Random.Range(-5f, 5f);
			float posX = counter / 2f + (0.1f * (counter * (Mathf.Sin((angle * counter) * Mathf.Deg2Rad) + 1)));
			float rotZ2 = Random.Range(-0.7f, 0.7f);

			card.transform.parent = transform;
			card.transform.localScale = Vector3.one;
			card.transform.localPosition = new Vector3(posX * 0.7f + rotZ1, 0f, (float)counter);
			card.transform.localRotation = Quaternion.Euler(0f, 180f, 0.12f * counter + rotZ2);

			_lastCardLocalPosition = card.transform.localPosition;
			_lastCardLocalRotaion = card.transform.localRotation.eulerAngles;
		}
	}

	private void ReturnCardsToPool() {

		if (_cards == null) {
			return;
		}

		foreach (Card card in _cards) {
			card.SetDefaultState();
			card.GetComponent<PoolObject>().ReturnToPool();
		}
		_cards = null;
	}

	/// <summary>
	/// Puts the deck straight into its resting state without dealing. With a trump, it rebuilds
	/// count cards at TablePosition with 0.52 scale and a -7° to -6° tilt, the trump face up at the
	/// front. With no trump, it stops pending steps and animations and moves the deck to z = 1000,
	/// but keeps its cards.
	/// </summary>
	public void SetCards(int count, CardSuit trumpSuit, CardValue trump)
	{
		_trump = trump;
		_trumpSuit = trumpSuit;
		if (trump != null)
		{
			GetCardsFromPool(count);
			LocateCards();

			Card card = _cards.Peek();
			card.SetValue(trump);
			card.IsOpened = true;
			card.CardAnimation.CurrentMeshState = CardAnimation.MeshState.DoubleSided;

			transform.position = TablePosition.position;
			transform.localScale = Vector3.one * 0.52f;
			Vector3 randomRotation = new Vector3(0f, 0f, Random.Range(-7f, -6f));
			transform.rotation = Quaternion.Euler(randomRotation);

			SetStayShadowState(true);
		}
		else
		{
			Debug.Log("Deck. trump is null => hide");
			SetStayShadowState(false);

			CancelInvoke();
			DeckAnimation.KillAllAnimations();
			transform.position = new Vector3(0f, 0f, 1000f);
		}
	}

	/// <summary>
	/// Both shadows are sized by the card count and placed at the queue's last card, found by
	/// walking the whole queue because Queue offers no direct access to its tail.
	/// </summary>
	private void SetStayShadowState(bool value) {
		if (value == false || _cards == null || _cards.Count == 0) {
			DeckShadowStay1.Deactivate();
			DeckShadowStay2.Deactivate();
			return;
		}
		Card lastCard = null;
		foreach (Card card in _cards) {
			lastCard = card;
		}
		DeckShadowStay1.Activate(_cards.Count, true, lastCard.transform.localPosition, lastCard.transform.localRotation.eulerAngles);
		DeckShadowStay2.Activate(_cards.Count, false, lastCard.transform.localPosition, lastCard.transform.localRotation.eulerAngles);
	}
	#endregion

	/// <summary>
	/// Shadows and pending Invoke steps are stopped before the cards go back to the pool, so no
	/// delayed step runs against a new deal.
	/// </summary>
	public void SetDefaultState() {
		SetStayShadowState(false);
		CancelInvoke();
		DeckAnimation.KillAllAnimations();
		transform.position = new Vector3(0f, 2000f, 0f);
		ReturnCardsToPool();
	}
}
