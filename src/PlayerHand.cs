/*
 * Lays out one player's cards as a row or column, depending on which screen edge the hand sits at,
 * and moves cards between the deal, the hand and the table. During a deal, ReceiveDistributedCard
 * parents each card to the hand itself. GrabDistributedCards then gathers the cards onto
 * CardsContainer, and CardsGrabed lays them out and slides the container to CardsCenter. SetCards
 * builds a hand directly from pooled cards instead. Each change to the card list ends in
 * RebulidCards, which sets scale, rotation, mesh mode, position and shadow for every card in
 * _cards.
 */
using UnityEngine;
using DG.Tweening;

public class PlayerHand : AnimationKiller {

	
	public Anchor Anchor;
	public float CardsScale;
	public bool IsMainHand;
	public float CardsBlockWidth;
	public Transform CardsCenter;
	public Transform CardsContainer;
	public Transform DistributionDestination;
	public Transform DistributionDestination2;
	
	/// <summary>
	/// The hand's cards in layout order. The list stays null until Start or SetCards creates it,
	/// and ReturnCardsToPool replaces it with a new list rather than clearing it.
	/// </summary>
	protected System.Collections.Generic.List<Card> _cards;
	
	/// <summary>
	/// Stored by GrabDistributedCards so that CardsGrabed, which runs later from a tween callback,
	/// can sort with it.
	/// </summary>
	private CardSuit _trumpSuit;
	
	public int CardsCount {
		get {
			if (_cards == null) {
				return 0;
			}
			
			return _cards.Count;
		}
	}

	void Start () {
		// SetCards may have built the hand before Start runs; that hand is kept.
		if (_cards == null) _cards = new System.Collections.Generic.List<Card>();
		// Only the bottom hand derives its width from the camera, as the screen width in units
		// minus 320; other anchors keep the inspector value.
		if (Anchor == Anchor.Bot) CardsBlockWidth = CameraScaler.WidhtInUnit - 320;
	}
	
	/// <summary>
	/// Returns on an empty hand, so _cards[0] below always exists. The width comes from the first
	/// card, so all cards are treated as the same size.
	/// </summary>
	public void RebulidCards(bool animated) {
		if (_cards.Count == 0) {
			return;
		}
		
		SetMeshState();
		
		ScaleCards();
		RotateCards();

		float cardWidth = _cards[0].WidthInUnits;
		float cardsCount = _cards.Count;

		float offset = 0;
		float zOffset = 0;

		// If the cards fit side by side with a gap of 5% of a card width, they are centred with
		// that spacing; otherwise they overlap evenly across CardsBlockWidth.
		if (CardsBlockWidth > cardWidth * 1.05f * cardsCount) {
			// Starts at half a card minus half the spaced total. Example: width 100, 4 cards,
			// block 500 > 420 gives a start of 50 - 210 = -160, so positions are -160, -55, 50 and
			// 155.
			offset = cardWidth / 2 - cardWidth * 1.05f * cardsCount / 2;
			foreach (Card card in _cards) {
				// Bot and Top hands run along local x, Left and Right hands along local y. Each
				// card gets a z 5 lower than the card before it, which fixes their depth order.
				Vector3 position = (Anchor == Anchor.Bot || Anchor == Anchor.Top) ? new Vector3(offset, 0, zOffset) : new Vector3(0, offset, zOffset);

				if (animated) {
					CardAnimation.CardAnimationParams param = new CardAnimation.CardAnimationParams();
					param.AnimationName = "move";
					param.Delay = 0;
					param.Duration = 0.3f;
					param.DestinationPosition = position;
					param.IsLocal = true;

					card.CardAnimation.PlayAnimation(param);
				}
				else {
					card.transform.localPosition = position;
				}
				// Spaced cards never overlap, so no card shows a shadow.
				card.CardAnimation.HideShadow();

				offset += (cardWidth * 1.05f);
				zOffset -= 5;
			}
		}
		else {
			bool firstCard = true;
			// The first card touches one edge of the block, and the step makes the last card touch
			// the other. Example: block 400, width 100, 7 cards gives a step of 300 / 6 = 50 and
			// positions -150, -100 … 150. With one card the divisor is zero, but the step is added
			// only after that card's position is taken.
			offset = -CardsBlockWidth / 2 + cardWidth / 2;
			
			foreach (Card card in _cards) {
				Vector3 position = (Anchor == Anchor.Bot || Anchor == Anchor.Top) ? new Vector3(offset, 0, zOffset) : new Vector3(0, offset, zOffset);
				offset += (CardsBlockWidth - cardWidth) / (cardsCount - 1);
				zOffset -= 5;

				if (animated) {
					CardAnimation.CardAnimationParams param = new CardAnimation.CardAnimationParams();
					param.AnimationName = "move";
					param.Duration = 0.3f;					
					// All callbacks share the firstCard flag. Whichever completion runs first
					// hides its shadow and clears the flag; every later one shows a shadow on the
					// side chosen by the anchor.
					param.OnComplete = () => {
						if (!firstCard) {
							if (Anchor == Anchor.Bot || Anchor == Anchor.Right) {
								card.CardAnimation.ShowShadowLeft();
							}
							else {
								card.CardAnimation.ShowShadowRight();
							}
						}
						else {
							card.CardAnimation.HideShadow();
							firstCard = false;
						}};
					param.Delay = 0;
					param.DestinationPosition = position;
					param.IsLocal = true;
					
					card.CardAnimation.PlayAnimation(param);
				}
				else {
					card.transform.localPosition = position;
					// Overlapped cards after the first get a side shadow: left for Bot and Right
					// hands, right for Top and Left hands.
					if (!firstCard) {
						if (Anchor == Anchor.Bot || Anchor == Anchor.Right) {
							card.CardAnimation.ShowShadowLeft();
						}
						else {
							card.CardAnimation.ShowShadowRight();
						}
					}
					else {
							card.CardAnimation.HideShadow();
							// The flag is cleared only when the first card is not animating. While
							// it is still moving, the next card is also treated as first and its
							// shadow is hidden.
							if (!card.CardAnimation.IsAnimated()) {
								firstCard = false;
							}
					}
				}
			}
		}
	}
	
	private void ScaleCards() {
		foreach (Card card in _cards) {
			card.transform.localScale = Vector3.one * CardsScale;
		}
	}

	/// <summary>
	/// All anchors share the 180-degree Y turn; the Z angle follows the edge: 0 for Bot, 90 for
	/// Left, 180 for Top, -90 for Right. World rotation is set, so any parent rotation is ignored.
	/// </summary>
	private void RotateCards() {
		Vector3 rotation = Vector3.zero;

		switch (Anchor) {
		case Anchor.Bot:
			rotation = new Vector3(0, 180, 0);
			break;
		case Anchor.Left:
			rotation = new Vector3(0, 180, 90);
			break;
		case Anchor.Top:
			rotation = new Vector3(0, 180, 180);
			break;
		case Anchor.Right:
			rotation = new Vector3(0, 180, -90);
			break;
		}

		foreach (Card card in _cards) {
			card.transform.rotation = Quaternion.Euler(rotation);
		}
	}
	
	private void SetMeshState() {
		foreach (Card card in _cards) {
			// Main-hand cards get double-sided meshes and other hands one-sided meshes; bending is
			// turned off for every laid-out card.
			card.CardAnimation.CurrentMeshState = IsMainHand ? CardAnimation.MeshState.DoubleSided : CardAnimation.MeshState.OneSided;
			card.CardAnimation.DisableBend();
		}
	}
	
	/// <summary>
	/// A card whose value matches one already in the hand is logged, reset and returned to the pool
	/// instead of being added. Otherwise the card is parented to the hand rather than
	/// CardsContainer, which is how GrabDistributedCards later finds it. Needs _cards to exist
	/// already.
	/// </summary>
	public void ReceiveDistributedCard(Card card, Anchor startAnchor, int index, float delay) {
		for (int k = 0; k < _cards.Count; k++) {
			if (_cards[k].Value.EqualsIdentity(card.Value)) {
				Debug.LogError(string.Format("Hand, ReceiveDistributedCard. But card already exists in hand {0}. It will be destroyed.", _cards[k].Value.GetCode()));
				card.SetDefaultState();
				card.GetComponent<PoolObject>().ReturnToPool();
				return;
			}
		}
		
		_cards.Add(card);
		card.transform.SetParent(transform);
		
		CardAnimation.CardAnimationParams param = new CardAnimation.CardAnimationParams();
		param.AnimationName = "distribution";
		param.StartAnchor = startAnchor;
		param.Delay = delay;
		param.DestinationPosition = DistributionDestination.position;
		param.Index = index;
		param.Callback = OnCompleteCardAnimationDistribution;
		
		card.CardAnimation.PlayAnimation(param);
	}
	private void OnCompleteCardAnimationDistribution(Card card) {
		
	}
	
	public void GrabDistributedCards(CardSuit trumpSuit) {
		_trumpSuit = trumpSuit;
		
		// Only cards not yet under CardsContainer get the 0.74 s flight to
		// DistributionDestination2.
		foreach (Card card in _cards) {
			if (!card.transform.parent.Equals(CardsContainer)) {
				
				CardAnimation.CardAnimationParams param = new CardAnimation.CardAnimationParams();
				param.AnimationName = "move";
				param.StartAnchor = Anchor;
				param.Delay =  0.0f;
				param.Duration = 0.74f;
				param.DestinationPosition = DistributionDestination2.position;
				param.Index = 0;
				card.CardAnimation.PlayAnimation(param);
			}
		}
		
		// The container takes 0.76 s to reach the same point, so CardsGrabed runs after the card
		// flights have had their full duration.
		AddTweenInList(CardsContainer.DOMove(DistributionDestination2.position, 0.76f).OnComplete(()=>CardsGrabed()));
	}
	
	/// <summary>
	/// Sorts values, not Card objects: each card keeps its list slot and takes the value at that
	/// index of the sorted list. This assumes SortCards returns as many values as it was given.
	/// </summary>
	private void SortCardsByRank(CardSuit trumpSuit) {
		System.Collections.Generic.List<CardValue> list = new System.Collections.Generic.List<CardValue>();
		foreach (var card in _cards) 
			list.Add(card.Value);
		
		list = GameHelper.SortCards(list,  trumpSuit);
		
		for(int k = 0; k< _cards.Count; k++) {
			_cards[k].SetValue(list[k]);
		}
	}
	
	private void CardsGrabed() {
		if(IsMainHand) SortCardsByRank(_trumpSuit);
		foreach (Card card in _cards) {
			// The cards are reparented while the container sits at DistributionDestination2. The
			// non-animated rebuild sets local positions at once, and the tween below carries the
			// finished hand to CardsCenter in 0.75 s.
			card.transform.SetParent(CardsContainer);

			card.IsOpened = true  ;
			card.IsValid = false;
		}
		
		RebulidCards(false);
		
		AddTweenInList(CardsContainer.DOMove(CardsCenter.position, 0.75f));
	}
	
	public void GoHit(System.Collections.Generic.List<CardValue> tricksAvailable) {
		SetValidCards(tricksAvailable);
	}
	
	/// <summary>
	/// Only the first card matching cardValue is played. The loop must break right after
	/// _cards.Remove, because changing a list during foreach makes the next iteration throw. If no
	/// card matches, every card is still left invalid.
	/// </summary>
	public void SetHit(CardValue cardValue, Anchor anchor) {
		// make all cards invalid
		SetCardsToInvalidState();
		
		foreach (Card card in _cards) {
			if (card.Value.EqualsIdentity(cardValue)) {
				Card cardHit = card;
				
				// Open cards
				if (IsMainHand) {
					cardHit.IsOpened = true;
				}
				else {
					cardHit.IsOpened = false;
				}
				
				// Remove card from player's hand
				cardHit.SetValue(cardValue);
				_cards.Remove(card);
				
				// Add card to table
				JokerGame.Instance.CardsOnTable.ReceiveHitCard(cardHit, anchor);
				cardHit.CardAnimation.HideShadow();
				
				// Rebuild cards on hand
				RebulidCards(true);
				break;
			}
		}
	}
	
	public void SetValidCards(System.Collections.Generic.List<CardValue> tricksAvailable) {
		// Make all cards invalid 
		SetCardsToInvalidState();

		// Marks valid each card equal to an entry of tricksAvailable; an empty list leaves the
		// whole hand invalid.
		foreach (Card card in _cards) {
			foreach (CardValue available in tricksAvailable) {
				if (card.Value.EqualsIdentity(available)) {
					card.IsValid = true;
				}
			}
		}
	}
	
	private void Validate(System.Collections.Generic.List<CardValue> cardsOnTable, CardSuit trumpSuit) {
		// Make all cards invalid 
		SetCardsToInvalidState();
		
		// Check 2 or 3 cards of the same suit
		System.Collections.Generic.List<CardValue> valueList = new System.Collections.Generic.List<CardValue>();
		foreach (Card card in _cards) {
			valueList.Add(card.Value);
		}
		
		System.Collections.Generic.List<CardValue> availableCardValues = GameHelper.ValidateHand(valueList, cardsOnTable, trumpSuit);

		foreach (Card card in _cards) {
			foreach (CardValue cardValue in availableCardValues) {
				if (card.Value.EqualsIdentity(cardValue)) {
					card.IsValid = true;
				}
			}
		}
	}
	
	private void SetCardsToInvalidState() {
		foreach (Card card in _cards) {
			card.IsValid = false;
		}
	}
	
	/// <summary>
	/// Cards left from before are logged and returned to the pool first. The main hand's values are
	/// sorted by trump suit before cards are made, so list order equals display order. Each card
	/// comes from the "Card" pool and is reset and opened. The container then moves to CardsCenter,
	/// and the hand is laid out without animation with every card invalid.
	/// </summary>
	public void SetCards(System.Collections.Generic.List<CardValue> cardValues, CardSuit trumpSuit) {
		if (_cards == null) {
			_cards = new System.Collections.Generic.List<Card>();
		}
		else if (_cards.Count > 0) {
			Debug.LogError( string.Format("Hand.SetCards; _cards.Count > 0; ReturnCardsToPool"));
			ReturnCardsToPool();
		}
		
		if (IsMainHand && cardValues.Count > 0)
		{
			cardValues = GameHelper.SortCards(cardValues, trumpSuit);
		}
		
		foreach (CardValue cardValue in cardValues) {
			GameObject go = PoolManager.GetObject("Card");
			go.transform.parent = CardsContainer;
			Card card = go.GetComponent<Card>();

			card.SetDefaultState();
			
			card.IsOpened = true;
			card.SetValue(cardValue);
			card.CardAnimation.CurrentMeshState = IsMainHand ? CardAnimation.MeshState.DoubleSided : CardAnimation.MeshState.OneSided;
			_cards.Add(card);
		}
		
		CardsContainer.transform.position = CardsCenter.transform.position;
		
		SetCardsToInvalidState();
		
		RebulidCards(false);
	}
	
	public void SetDefaultState() {
		// Stops animations and pending Invoke calls before the cards go back to the pool.
		KillAllAnimations();
		CancelInvoke();
		
		ReturnCardsToPool();
	}
	
	/// <summary>
	/// Resets and returns every card, then replaces the list; a null list is simply created.
	/// </summary>
	private void ReturnCardsToPool() {
		if (_cards == null) {
			_cards = new System.Collections.Generic.List<Card>();
		}
		else {
			foreach (Card card in _cards) {
				card.SetDefaultState();
				card.GetComponent<PoolObject>().ReturnToPool();
			}
			_cards = new System.Collections.Generic.List<Card>();
		}
	}
	
}
