/*
 * Static helpers for a trick-taking card game with a trump suit and jokers (CardSuit.J) that carry
 * a JokerOption. CalculateWinner settles a complete trick by letting each later card challenge the
 * card currently winning through CoverCurrentWonCard. ValidateHand decides which hand cards may be
 * played now: it finds the lead through CalcFirstDroppedOnTableCardPosition, which maps each
 * card's Status to a seat, then applies follow-suit, trump and joker rules, handing joker leads to
 * ValidateTakeMax or ValidateTake. The other helpers filter or compare card lists, order a hand
 * with jokers first and trumps next, and return fixed JSON score tables. No state is kept between
 * calls, but SortCards shrinks the caller's list and IsTwoCardListsEquals overwrites the Marked
 * flag of the first list's cards.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Declares no fields, so every result depends only on the arguments and on the cards' own
/// properties.
/// </summary>
public class GameHelper {

	/// <summary>
	/// Expects the trick in play order with the lead at index 0, and exactly
	/// GameConstants.PlayersCount cards; any other count logs an error and yields null.
	/// </summary>
	public static CardValue CalculateWinner(List<CardValue> cardValues,CardSuit trumpSuit)
	{
		if (cardValues.Count != GameConstants.PlayersCount) {
			Debug.LogError ("GameHelper. Calculte winner error. cards count != 4");
			return null;
		}

		// The lead starts as the provisional winner; every later card has to beat whatever is
		// winning at that moment, not just the lead.
		CardValue leadCard = cardValues[0];
		CardValue fakeCard = leadCard;

		// For a lead with the TakeMax or Take option, comparisons use a new CardValue built from
		// the lead's Id, Status and Colour plus its OptionSuit and a fixed literal, instead of the
		// joker's own suit and option. The two options differ only in that literal, "16" or "4".
		if (leadCard.Option == JokerOption.TakeMax) {
			fakeCard = new CardValue (leadCard.Id, leadCard.Status, "16", leadCard.OptionSuit + "", leadCard.Colour, 0, "0");
		}
		if (leadCard.Option == JokerOption.Take) {
			fakeCard = new CardValue (leadCard.Id, leadCard.Status, "4", leadCard.OptionSuit + "", leadCard.Colour, 0, "0");
		}

		// Example: lead S7, then S10, H2 and S3 with hearts as trump. S10 beats S7 on rank, H2
		// beats S10 as a trump, and S3 neither shares the trump's suit nor is trump, so H2 is
		// returned.
		for (int i = 1; i < GameConstants.PlayersCount; i++) {

			if (CoverCurrentWonCard (fakeCard,cardValues [i], trumpSuit)) {
				fakeCard = cardValues [i];
			}
		}
			
		// The replacement card keeps the lead's Id, so a matching Id means nothing beat the lead.
		// The real lead object is then returned and the constructed copy never reaches the caller.
		if( fakeCard.Id.Equals(leadCard.Id) )
		{
			return leadCard;
		}
		else
		{
			return fakeCard;
		}
	}

	/// <summary>
	/// Returns true when nextCard takes the trick away from currentWonCard. The checks on the
	/// incoming card run first, so a NoRule joker beats even a NoRule joker that is already
	/// winning, and a PutUnder joker never wins.
	/// </summary>
	private static bool CoverCurrentWonCard(CardValue currentWonCard, CardValue nextCard, CardSuit trumpSuit)
	{
		// Jokers with any other option skip this block and are judged by the suit and rank rules
		// below.
		if( nextCard.Suit == CardSuit.J )
		{
			if (nextCard.Option == JokerOption.NoRule) {
				return true;
			}
			else if ( nextCard.Option == JokerOption.PutUnder ) {
				return false;
			}
		}
		// A joker that stands as the winner is kept, or is beaten, according to its own Option.
		if( currentWonCard.Suit == CardSuit.J)
		{
			if (currentWonCard.Option == JokerOption.NoRule) {
				return false;
			}
			else if ( currentWonCard.Option == JokerOption.PutUnder ) {
				return true;
			}
		}

		// Equal suits are compared by the integer value of Rank, and a tie keeps the current
		// winner. Two jokers that pass through both joker blocks are also compared here, because
		// they share the J suit.
		if( nextCard.Suit == currentWonCard.Suit )
		{
			return ((int)nextCard.Rank) > ((int)currentWonCard.Rank);
		}
		else if( nextCard.Suit == trumpSuit )
		{
			// Playing off-suit only wins with a trump. When the current winner is already a trump,
			// a later trump has to take the equal-suit branch above and outrank it.
			return true;
		}
		else 
		{
			return false;
		}
	}

	/// <summary>
	/// Builds a new list of the cards whose Status equals status, in input order. The input is not
	/// changed, and no match gives an empty list.
	/// </summary>
	public static List<CardValue> ExtractCardValuesWithStatus(List<CardValue> cardValues, int status) {
		List<CardValue> wonCards = new List<CardValue> ();

		foreach (CardValue card in cardValues) {
			if (card.Status == status) {
				wonCards.Add (card);
			}
		}
		return wonCards;
	}

	/// <summary>
	/// Returns the subset of hand that may be played given the cards already on the table. The
	/// result can contain duplicate entries from the overlapping filters, and it is empty only on
	/// the invalid-option path. It expects fewer than PlayersCount table cards, because a full
	/// table makes CalcFirstDroppedOnTableCardPosition return null.
	/// </summary>
	public static List<CardValue> ValidateHand(List<CardValue> hand, List<CardValue> cardsOnTable, CardSuit trumpSuit) {
		List<CardValue> validCards = new List<CardValue>();


		// The log text gathers the trump, lead, table and hand, and every return path below except
		// the empty-table one writes it out with the chosen valid cards.
		string log = "ValidateHand.Cards count: " + hand.Count + "\n";
		log += "Trump Suit: " + trumpSuit + "\n";

		if (cardsOnTable.Count > 0) {
			// This lookup only feeds the log; the lead is found again below for the actual
			// decision.
			CardValue firstCard = CalcFirstDroppedOnTableCardPosition (cardsOnTable);
			log += "ValidateHand. firstCard suit: " + firstCard.Suit + ", rank: " + firstCard.Rank + "\n"; 
		}

		log += "\n";
		log += "card on table\n";
		foreach (CardValue card in cardsOnTable) {
			log += "card suit: " + card.Suit + ", rank: " + card.Rank + "\n";
        }

        log += "\n";
		log += "card in hand\n";
		foreach (CardValue card in hand) {
			log += "card suit: " + card.Suit + ", rank: " + card.Rank + "\n";
        }
			
		// A player who leads may play any card, so the whole hand is copied into a new list and
		// returned.
		if (cardsOnTable.Count == 0) {

			foreach (CardValue c in hand) {
				validCards.Add(c);
			}

			return validCards;
		}

		// The lead is found by seat order through Status, not by list position, so the table list
		// may be in any order.
		CardValue firstDroppedCard = CalcFirstDroppedOnTableCardPosition (cardsOnTable);
			
		// This compares the enum's underlying values, so every option valued above NoRule counts
		// as a joker lead that fixes a suit of its own.
		if (firstDroppedCard.Option > JokerOption.NoRule) {

			switch (firstDroppedCard.Option) {
				case JokerOption.TakeMax:
					validCards = ValidateTakeMax (hand, (firstDroppedCard.OptionSuit), trumpSuit);
					break;
				case JokerOption.Take:
					validCards = ValidateTake (hand, firstDroppedCard.OptionSuit,trumpSuit);
					break;
				// Any other option above NoRule leaves validCards empty, which is reported as an
				// error at the end of the method.
				default:
					Debug.LogError ("Game Helper validation: Invalid Joker option");
					break;
			}
		}
		else {

			// Jokers are always allowed, so they are gathered in the same pass as the cards of the
			// led suit. Both kinds end up interleaved in hand order.
			int haveCardsOfFirstCardSuit = 0;
			foreach (CardValue c in hand) {

				if (c.Suit == CardSuit.J) {
					validCards.Add( c);
				}

				if (c.Suit == firstDroppedCard.Suit) {

					validCards.Add(c);

					haveCardsOfFirstCardSuit++;
                }
            }

			// Holding the led suit restricts the choice to that suit plus jokers.
			if (haveCardsOfFirstCardSuit != 0) {
                

				log += "\n";
				log += "valid cards:\n";
				foreach (CardValue c in validCards) {
					log += "valid card suit: " + c.Suit + ", rank: " + c.Rank + "\n";
                }

				Debug.Log(log);

                return validCards;
            }

			// Without the led suit, trumps are added to the jokers already collected, and jokers
			// are excluded here so that none are added twice.
			int haveCardsOfTrumpSuit = 0;
			foreach (CardValue c in hand) {
				if (c.Suit == trumpSuit && c.Suit != CardSuit.J) {
					validCards.Add( (c) );
					haveCardsOfTrumpSuit++;
				}
			}
			if (haveCardsOfTrumpSuit != 0) {
                

				log += "\n";
				log += "valid cards:\n";
				foreach (CardValue c in validCards) {
					log += "valid card suit: " + c.Suit + ", rank: " + c.Rank + "\n";
				}

				Debug.Log (log);

				return validCards;
			}

			// With neither the led suit nor trumps, every non-joker card joins the jokers already
			// in the list, so the whole hand becomes playable.
			foreach (CardValue c in hand) {
				if (c.Suit != CardSuit.J) {
					validCards.Add (c);
				}
			}

			log += "\n";
			log += "valid cards:\n";
			foreach (CardValue c in validCards) {
				log += "valid card suit: " + c.Suit + ", rank: " + c.Rank + "\n";
			}

			Debug.Log (log);

			return validCards;

		}

		// Only the joker-option path reaches this point, because the plain-lead branch above
		// returns on each of its paths.
		if( validCards.Count == 0)
		{
			Debug.LogError("Valid = 0, joker option of firs card: " + firstDroppedCard.Option);
		}

		Debug.Log(log);

		return validCards;
	}

	/// <summary>
	/// For a TakeMax lead: a player holding optionSuit must play the highest card of that suit,
	/// with jokers as the only alternative. Example: optionSuit spades, hand S3, S9, J, H5 gives
	/// [J, S9].
	/// </summary>
	private static List<CardValue> ValidateTakeMax(List<CardValue> hand, CardSuit optionSuit, CardSuit trumpSuit) {
		
		List<CardValue> validCards = new List<CardValue>();
		CardValue winnerCard = null;

		// A strict less-than keeps the first card found when two cards of the option suit share
		// the highest rank.
		foreach (CardValue c in hand) {
			if (c.Suit == optionSuit) {

				if (winnerCard == null) {
					winnerCard = c;

				}
				else if (winnerCard.Rank < c.Rank) {
					winnerCard = c;
				}
            }
			if (c.Suit == CardSuit.J) {
				validCards.Add (c);
			}
		}
		


		// Only one card of the option suit is offered, unlike ValidateTake, which offers all of
		// them.
		if (winnerCard != null) {
			validCards.Add(winnerCard);
			return validCards;
		}

		// The fallbacks match ValidateHand: trumps plus jokers, then every card.
		int trumpCardCount = 0;
		foreach (CardValue c in hand) {
			if (c.Suit == trumpSuit && c.Suit != CardSuit.J) {
				validCards.Add( (c) );
				trumpCardCount++;
			}
		}
		if (trumpCardCount != 0) {
			
			return validCards;
		}

		// This point is reached without option-suit cards or trumps, so the non-jokers plus the
		// jokers already collected make up the whole hand.
		foreach (CardValue c in hand) {
			if (c.Suit != CardSuit.J) {
				validCards.Add (c);
			}
		}

		return validCards;
	}

	/// <summary>
	/// For a Take lead: any card of the named suit may be played, together with jokers. Without
	/// that suit it falls back to trumps, then to the whole hand.
	/// </summary>
	private static List<CardValue> ValidateTake(List<CardValue> hand, CardSuit suit, CardSuit trumpSuit) {
		List<CardValue> validCards = new List<CardValue>();

		int cardCount = 0;
		foreach (CardValue c in hand) {
			if (c.Suit == suit) {
				validCards.Add( (c) );
				cardCount++;
			}
			if (c.Suit == CardSuit.J) {
				validCards.Add (c);
			}
		}

		// Jokers were collected in the first pass, so they remain playable whichever branch
		// returns.
		if (cardCount != 0) {
			return validCards;
		}

		// Jokers are excluded here because they are already in the list.
		int trumpCardCount = 0;
		foreach (CardValue c in hand) {
			if (c.Suit == trumpSuit && c.Suit != CardSuit.J) {
				validCards.Add( (c) );
				trumpCardCount++;
			}
		}
		if (trumpCardCount != 0) {
			return validCards;
		}

		foreach (CardValue c in hand) {
			if (c.Suit != CardSuit.J) {
				validCards.Add (c);
			}
		}

		return validCards;

	}

	/// <summary>
	/// Returns the first card in list order whose Status equals status, or null when none matches
	/// or the list is empty.
	/// </summary>
	public static CardValue GetFirstCardWithStatus(List<CardValue> cards, int status) {

		foreach (CardValue c in cards) {
			if (c.Status == status) {
				return c;
			}
		}

        return null;
	}

	/// <summary>
	/// TWO must have the same size
	/// </summary>
	public static bool IsTwoCardListsEquals(List<CardValue> list1, List<CardValue> list2) {

		// Compares the lists as unordered collections using EqualsValue. A list2 card is not used
		// up when it matches, so list1 [A, A] and list2 [A, B] of equal length still count as
		// equal.
		if (list1.Count != list2.Count) {
			return false;
		}

		// Marked is stored on the cards themselves, so it is cleared first to drop results left by
		// an earlier call, and it stays set on the cards afterwards.
		foreach (CardValue card in list1) {
			card.Marked = false;
		}

		// The inner search stops at the first value match, since one match is enough to mark
		// card1.
		foreach (CardValue card1 in list1) {
			foreach (CardValue card2 in list2) {
				if (card1.EqualsValue(card2)) {
					card1.Marked = true;
					break;
				}		
			}
			
		}

		// Any list1 card without a counterpart makes the lists unequal. Two empty lists count as
		// equal.
		foreach (CardValue card in list1) {
			if (!card.Marked) {
				return false;
			}
		}

		return true;
	}

	/// <summary>
	/// Returns a new list with jokers first in their input order, then trumps, then hearts,
	/// diamonds, spades and clubs, each group from high rank to low. The caller's list is changed:
	/// jokers and trumps are removed from it.
	/// </summary>
	public static List<CardValue> SortCards(List<CardValue> cards, CardSuit trumpSuit) {
		List<CardValue> sortedCards = new List<CardValue>();

		// Jokers are collected before the trump suit is looked at, so a joker is never grouped by
		// rank.
		foreach (CardValue c in cards) {
			if (c.Suit == CardSuit.J) {
				sortedCards.Add (c);
			}
		}

		// Removing the collected cards from the input keeps them from being picked up again by the
		// later suit passes.
		foreach (CardValue c in sortedCards) {
			cards.Remove (c);
		}


		// Trumps come straight after the jokers whatever suit is trump. Because they are then
		// removed from cards, their own suit pass further down finds nothing.
		List<CardValue> suitCards = new List<CardValue> ();
		foreach (CardValue c in cards) {
			if (c.Suit == trumpSuit) {
				suitCards.Add (c);
			}
		}

		suitCards = SortCardValuesByRank(suitCards);
		sortedCards.AddRange (suitCards);
		// This pass also tries to remove the jokers a second time; List.Remove simply returns
		// false for items that are no longer present.
		foreach (CardValue c in sortedCards) {
			cards.Remove (c);
		}


		// The remaining suit passes do not remove their cards, so after the call the caller's list
		// still holds every non-joker, non-trump card.
		suitCards = new List<CardValue> ();
		foreach (CardValue c in cards) {
			if (c.Suit == CardSuit.H) {
				suitCards.Add (c);
			}
		}
		suitCards = SortCardValuesByRank(suitCards);
		sortedCards.AddRange (suitCards);

		suitCards = new List<CardValue> ();
		foreach (CardValue c in cards) {
			if (c.Suit == CardSuit.D) {
				suitCards.Add (c);
			}
		}
		suitCards = SortCardValuesByRank(suitCards);
		sortedCards.AddRange (suitCards);

		suitCards = new List<CardValue> ();
		foreach (CardValue c in cards) {
			if (c.Suit == CardSuit.S) {
				suitCards.Add (c);
			}
		}
		suitCards = SortCardValuesByRank(suitCards);
		sortedCards.AddRange (suitCards);

		suitCards = new List<CardValue> ();
		foreach (CardValue c in cards) {
			if (c.Suit == CardSuit.C) {
				suitCards.Add (c);
			}
		}
		suitCards = SortCardValuesByRank(suitCards);
		sortedCards.AddRange (suitCards);

		return sortedCards;
	}

	/// <summary>
	/// Sorts the given list in place from high rank to low and returns the same list object. The
	/// sort is not stable: equal ranks may change their relative order.
	/// </summary>
	private static List<CardValue> SortCardValuesByRank(List<CardValue> cards) {

		// Each position i is swapped with any later card that outranks it. Example: ranks [3, 9,
		// 5] become [9, 3, 5] and then [9, 5, 3].
		for (int i = 0; i < cards.Count; i++) {
			for (int j = i + 1; j < cards.Count; j++) {
				if (cards [j].Rank > cards [i].Rank) {
					CardValue tempCard = cards [i];
					cards [i] = cards [j];
					cards [j] = tempCard;

				}
			}
		}

		return cards;
	}

	/// <summary>
	/// Returns the card that was played first on a table that is not yet full. A table holding
	/// PlayersCount cards logs an error and yields null.
	/// </summary>
	public static CardValue CalcFirstDroppedOnTableCardPosition(List<CardValue> cardValues)
	{
		// The error text is Russian for "error, 4 cards on the table".
		if ( cardValues.Count == GameConstants.PlayersCount) {
			Debug.LogError ("Game Helper. CalcFirstDroppedOnTableCardPosition ошибка, карт на столе 4");
			return null;
		}

		List<int> seats = new List<int>();
		for (int i = 0; i < cardValues.Count; i++) {
			CardValue card = cardValues[i];
			// Maps Status onto seats 1 to PlayersCount. With four players, Status 6 gives ((6 - 1)
			// % 4) + 1 = 2, and Status 4 gives 4.
			int seat = ((card.Status - 1) % GameConstants.PlayersCount) + 1;
			seats.Add(seat);
		}


		// The method treats play as going through seats in ascending order, wrapping from
		// PlayersCount back to 1. The first player is therefore the one whose previous seat has no
		// card on the table.
		int firstSeat = 1;
		foreach (int n  in seats) {


			// Seat 1 wraps to PlayersCount. Example: seats {4, 1} give 4 as the first seat,
			// because seat 3 is empty, while seat 1 is preceded by the occupied seat 4.
			int previousSeat = n - 1;
			if (previousSeat <= 0) {
				previousSeat = GameConstants.PlayersCount;
			}


			bool contains = false;
			foreach (int i in seats) {
				if (previousSeat == i) {
					contains = true;
					break;
				}
			}

			// Because a full table is rejected above, at least one occupied seat has an empty
			// predecessor whenever any card is on the table, so this branch is taken.
			if (!contains) {
				firstSeat = n;
				break;
			}
		}

		// Seats are computed again here with the same formula, so the returned card is the real
		// object from the list.
		for (int i = 0; i < cardValues.Count; i++) {
			CardValue card = cardValues[i];
			int seat = ((card.Status - 1) % GameConstants.PlayersCount) + 1;

			if (seat == firstSeat) {
				return card;
			}
		}

		// Reached only when no card maps to firstSeat, which happens with an empty table;
		// callers then get null.
		return null;
	}

	/// <summary>
	/// Looks up a fixed JSON array for position and place, each from 1 to 4. Each element pairs an
	/// "order" array with a "won" array of four numbers. Values outside 1 to 4 return an empty
	/// string.
	/// </summary>
	public static string GetPrecalculatedScoreList(int position, int place)
	{
		string scoreList = string.Empty;

		// The ifs are independent rather than chained, but each position and place pair matches
		// exactly one block, so at most one assignment happens.
		if (position == 1) {
			if (place == 1) {
				scoreList = "[{\"order\": [0,1,0,1] ,\"won\": [0,1,0,0] },{\"order\": [2,0,0,1] ,\"won\": [2,0,0,0] },{\"order\": [0,3,2,1] ,\"won\": [0,2,1,0] },{\"order\": [1,2,1,1] ,\"won\": [2,0,1,1] },{\"order\": [3,2,1,0] ,\"won\": [3,1,1,0] },{\"order\": [0,1,0,1] ,\"won\": [0,4,1,1] },{\"order\": [0,4,3,1] ,\"won\": [1,3,2,1] },{\"order\": [4,1,1,4] ,\"won\": [4,2,1,2] },{\"order\": [1,3,2,4] ,\"won\": [2,2,4,1] },{\"order\": [0,4,2,1] ,\"won\": [0,4,4,1] },{\"order\": [3,2,4,2] ,\"won\": [3,2,3,2] },{\"order\": [2,0,1,4] ,\"won\": [2,2,1,4] },{\"order\": [4,2,2,4] ,\"won\": [4,0,2,2] },{\"order\": [1,0,0,0] ,\"won\": [1,3,1,2] },{\"order\": [2,0,2,3] ,\"won\": [3,1,1,1] },{\"order\": [2,0,2,2] ,\"won\": [2,0,1,2] },{\"order\": [2,0,2,1] ,\"won\": [1,0,2,1] },{\"order\": [0,1,2,1] ,\"won\": [0,1,1,1] },{\"order\": [0,0,1,0] ,\"won\": [1,0,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [5,0,1,6] ,\"won\": [5,1,0,3] },{\"order\": [3,2,2,3] ,\"won\": [3,2,2,2] },{\"order\": [0,0,1,1] ,\"won\": [0,7,1,1] },{\"order\": [3,3,1,1] ,\"won\": [4,2,1,2] } ]";
            }
			if (place == 2) {
				scoreList = "[{\"order\": [0,1,0,1] ,\"won\": [0,1,0,0] },{\"order\": [0,0,2,1] ,\"won\": [0,0,2,0] },{\"order\": [2,3,0,1] ,\"won\": [1,2,0,0] },{\"order\": [1,2,1,1] ,\"won\": [1,0,2,1] },{\"order\": [1,2,3,0] ,\"won\": [1,1,3,0] },{\"order\": [0,1,0,1] ,\"won\": [1,4,0,1] },{\"order\": [3,4,0,1] ,\"won\": [2,3,1,1] },{\"order\": [1,1,4,4] ,\"won\": [1,2,4,2] },{\"order\": [2,3,1,4] ,\"won\": [4,2,2,1] },{\"order\": [2,4,0,1] ,\"won\": [4,4,0,1] },{\"order\": [4,2,3,2] ,\"won\": [3,2,3,2] },{\"order\": [1,0,2,4] ,\"won\": [1,2,2,4] },{\"order\": [2,2,4,4] ,\"won\": [2,0,4,2] },{\"order\": [0,0,1,0] ,\"won\": [1,3,1,2] },{\"order\": [2,0,2,3] ,\"won\": [1,1,3,1] },{\"order\": [2,0,2,2] ,\"won\": [1,0,2,2] },{\"order\": [2,0,2,1] ,\"won\": [2,0,1,1] },{\"order\": [2,1,0,1] ,\"won\": [1,1,0,1] },{\"order\": [1,0,0,0] ,\"won\": [1,0,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [1,0,5,6] ,\"won\": [0,1,5,3] },{\"order\": [2,2,3,3] ,\"won\": [2,2,3,2] },{\"order\": [1,0,0,1] ,\"won\": [1,7,0,1] },{\"order\": [1,3,3,1] ,\"won\": [1,2,4,2] } ]";
            }
			if (place == 3) {
				scoreList = "[{\"order\": [1,1,0,0] ,\"won\": [0,1,0,0] },{\"order\": [1,0,0,2] ,\"won\": [0,0,0,2] },{\"order\": [1,3,2,0] ,\"won\": [0,2,1,0] },{\"order\": [1,2,1,1] ,\"won\": [1,0,1,2] },{\"order\": [0,2,1,3] ,\"won\": [0,1,1,3] },{\"order\": [1,1,0,0] ,\"won\": [1,4,1,0] },{\"order\": [1,4,3,0] ,\"won\": [1,3,2,1] },{\"order\": [4,1,1,4] ,\"won\": [2,2,1,4] },{\"order\": [4,3,2,1] ,\"won\": [1,2,4,2] },{\"order\": [1,4,2,0] ,\"won\": [1,4,4,0] },{\"order\": [2,2,4,3] ,\"won\": [2,2,3,3] },{\"order\": [4,0,1,2] ,\"won\": [4,2,1,2] },{\"order\": [4,2,2,4] ,\"won\": [2,0,2,4] },{\"order\": [0,0,0,1] ,\"won\": [2,3,1,1] },{\"order\": [3,0,2,2] ,\"won\": [1,1,1,3] },{\"order\": [2,0,2,2] ,\"won\": [2,0,1,2] },{\"order\": [1,0,2,2] ,\"won\": [1,0,2,1] },{\"order\": [1,1,2,0] ,\"won\": [1,1,1,0] },{\"order\": [0,0,1,0] ,\"won\": [0,0,1,1] },{\"order\": [0,0,0,0] ,\"won\": [1,0,0,0] },{\"order\": [6,0,1,5] ,\"won\": [3,1,0,5] },{\"order\": [3,2,2,3] ,\"won\": [2,2,2,3] },{\"order\": [1,0,1,0] ,\"won\": [1,7,1,0] },{\"order\": [1,3,1,3] ,\"won\": [2,2,1,4] } ]";
			}
			if (place == 4) {
				scoreList = "[{\"order\": [1,0,0,1] ,\"won\": [1,0,0,0] },{\"order\": [0,2,0,1] ,\"won\": [0,2,0,0] },{\"order\": [3,0,2,1] ,\"won\": [2,0,1,0] },{\"order\": [2,1,1,1] ,\"won\": [0,2,1,1] },{\"order\": [2,3,1,0] ,\"won\": [1,3,1,0] },{\"order\": [1,0,0,1] ,\"won\": [4,0,1,1] },{\"order\": [4,0,3,1] ,\"won\": [3,1,2,1] },{\"order\": [1,4,1,4] ,\"won\": [2,4,1,2] },{\"order\": [3,1,2,4] ,\"won\": [2,2,4,1] },{\"order\": [4,0,2,1] ,\"won\": [4,0,4,1] },{\"order\": [2,3,4,2] ,\"won\": [2,3,3,2] },{\"order\": [0,2,1,4] ,\"won\": [2,2,1,4] },{\"order\": [2,4,2,4] ,\"won\": [0,4,2,2] },{\"order\": [0,1,0,0] ,\"won\": [3,1,1,2] },{\"order\": [0,2,2,3] ,\"won\": [1,3,1,1] },{\"order\": [0,2,2,2] ,\"won\": [0,2,1,2] },{\"order\": [0,2,2,1] ,\"won\": [0,1,2,1] },{\"order\": [1,0,2,1] ,\"won\": [1,0,1,1] },{\"order\": [0,0,1,0] ,\"won\": [0,1,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [0,5,1,6] ,\"won\": [1,5,0,3] },{\"order\": [2,3,2,3] ,\"won\": [2,3,2,2] },{\"order\": [0,0,1,1] ,\"won\": [7,0,1,1] },{\"order\": [3,3,1,1] ,\"won\": [2,4,1,2] } ]";
			}
		}

        if (position == 2) {
			if (place == 1) {
				scoreList = "[{\"order\": [1,0,0,1] ,\"won\": [1,0,0,0] },{\"order\": [0,2,0,1] ,\"won\": [0,2,0,0] },{\"order\": [3,0,2,1] ,\"won\": [2,0,1,0] },{\"order\": [2,1,1,1] ,\"won\": [0,2,1,1] },{\"order\": [2,3,1,0] ,\"won\": [1,3,1,0] },{\"order\": [1,0,0,1] ,\"won\": [4,0,1,1] },{\"order\": [4,0,3,1] ,\"won\": [3,1,2,1] },{\"order\": [1,4,1,4] ,\"won\": [2,4,1,2] },{\"order\": [3,1,2,4] ,\"won\": [2,2,4,1] },{\"order\": [4,0,2,1] ,\"won\": [4,0,4,1] },{\"order\": [2,3,4,2] ,\"won\": [2,3,3,2] },{\"order\": [0,2,1,4] ,\"won\": [2,2,1,4] },{\"order\": [2,4,2,4] ,\"won\": [0,4,2,2] },{\"order\": [0,1,0,0] ,\"won\": [3,1,1,2] },{\"order\": [0,2,2,3] ,\"won\": [1,3,1,1] },{\"order\": [0,2,2,2] ,\"won\": [0,2,1,2] },{\"order\": [0,2,2,1] ,\"won\": [0,1,2,1] },{\"order\": [1,0,2,1] ,\"won\": [1,0,1,1] },{\"order\": [0,0,1,0] ,\"won\": [0,1,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [0,5,1,6] ,\"won\": [1,5,0,3] },{\"order\": [2,3,2,3] ,\"won\": [2,3,2,2] },{\"order\": [0,0,1,1] ,\"won\": [7,0,1,1] },{\"order\": [3,3,1,1] ,\"won\": [2,4,1,2] } ]";
			}
			if (place == 2) {
				scoreList = "[{\"order\": [0,0,1,1] ,\"won\": [0,0,1,0] },{\"order\": [2,0,0,1] ,\"won\": [2,0,0,0] },{\"order\": [0,2,3,1] ,\"won\": [0,1,2,0] },{\"order\": [1,1,2,1] ,\"won\": [2,1,0,1] },{\"order\": [3,1,2,0] ,\"won\": [3,1,1,0] },{\"order\": [0,0,1,1] ,\"won\": [0,1,4,1] },{\"order\": [0,3,4,1] ,\"won\": [1,2,3,1] },{\"order\": [4,1,1,4] ,\"won\": [4,1,2,2] },{\"order\": [1,2,3,4] ,\"won\": [2,4,2,1] },{\"order\": [0,2,4,1] ,\"won\": [0,4,4,1] },{\"order\": [3,4,2,2] ,\"won\": [3,3,2,2] },{\"order\": [2,1,0,4] ,\"won\": [2,1,2,4] },{\"order\": [4,2,2,4] ,\"won\": [4,2,0,2] },{\"order\": [1,0,0,0] ,\"won\": [1,1,3,2] },{\"order\": [2,2,0,3] ,\"won\": [3,1,1,1] },{\"order\": [2,2,0,2] ,\"won\": [2,1,0,2] },{\"order\": [2,2,0,1] ,\"won\": [1,2,0,1] },{\"order\": [0,2,1,1] ,\"won\": [0,1,1,1] },{\"order\": [0,1,0,0] ,\"won\": [1,1,0,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [5,1,0,6] ,\"won\": [5,0,1,3] },{\"order\": [3,2,2,3] ,\"won\": [3,2,2,2] },{\"order\": [0,1,0,1] ,\"won\": [0,1,7,1] },{\"order\": [3,1,3,1] ,\"won\": [4,1,2,2] } ]";
			}
			if (place == 3) {
				scoreList = "[{\"order\": [0,1,0,1] ,\"won\": [0,0,0,1] },{\"order\": [2,1,0,0] ,\"won\": [2,0,0,0] },{\"order\": [0,1,2,3] ,\"won\": [0,0,1,2] },{\"order\": [1,1,1,2] ,\"won\": [2,1,1,0] },{\"order\": [3,0,1,2] ,\"won\": [3,0,1,1] },{\"order\": [0,1,0,1] ,\"won\": [0,1,1,4] },{\"order\": [0,1,3,4] ,\"won\": [1,1,2,3] },{\"order\": [4,4,1,1] ,\"won\": [4,2,1,2] },{\"order\": [1,4,2,3] ,\"won\": [2,1,4,2] },{\"order\": [0,1,2,4] ,\"won\": [0,1,4,4] },{\"order\": [3,2,4,2] ,\"won\": [3,2,3,2] },{\"order\": [2,4,1,0] ,\"won\": [2,4,1,2] },{\"order\": [4,4,2,2] ,\"won\": [4,2,2,0] },{\"order\": [1,0,0,0] ,\"won\": [1,2,1,3] },{\"order\": [2,3,2,0] ,\"won\": [3,1,1,1] },{\"order\": [2,2,2,0] ,\"won\": [2,2,1,0] },{\"order\": [2,1,2,0] ,\"won\": [1,1,2,0] },{\"order\": [0,1,2,1] ,\"won\": [0,1,1,1] },{\"order\": [0,0,1,0] ,\"won\": [1,0,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,1,0,0] },{\"order\": [5,6,1,0] ,\"won\": [5,3,0,1] },{\"order\": [3,3,2,2] ,\"won\": [3,2,2,2] },{\"order\": [0,1,1,0] ,\"won\": [0,1,1,7] },{\"order\": [3,1,1,3] ,\"won\": [4,2,1,2] } ]";
			}
			if (place == 4) {
				scoreList = "[{\"order\": [0,1,0,1] ,\"won\": [0,1,0,0] },{\"order\": [2,0,0,1] ,\"won\": [2,0,0,0] },{\"order\": [0,3,2,1] ,\"won\": [0,2,1,0] },{\"order\": [1,2,1,1] ,\"won\": [2,0,1,1] },{\"order\": [3,2,1,0] ,\"won\": [3,1,1,0] },{\"order\": [0,1,0,1] ,\"won\": [0,4,1,1] },{\"order\": [0,4,3,1] ,\"won\": [1,3,2,1] },{\"order\": [4,1,1,4] ,\"won\": [4,2,1,2] },{\"order\": [1,3,2,4] ,\"won\": [2,2,4,1] },{\"order\": [0,4,2,1] ,\"won\": [0,4,4,1] },{\"order\": [3,2,4,2] ,\"won\": [3,2,3,2] },{\"order\": [2,0,1,4] ,\"won\": [2,2,1,4] },{\"order\": [4,2,2,4] ,\"won\": [4,0,2,2] },{\"order\": [1,0,0,0] ,\"won\": [1,3,1,2] },{\"order\": [2,0,2,3] ,\"won\": [3,1,1,1] },{\"order\": [2,0,2,2] ,\"won\": [2,0,1,2] },{\"order\": [2,0,2,1] ,\"won\": [1,0,2,1] },{\"order\": [0,1,2,1] ,\"won\": [0,1,1,1] },{\"order\": [0,0,1,0] ,\"won\": [1,0,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [5,0,1,6] ,\"won\": [5,1,0,3] },{\"order\": [3,2,2,3] ,\"won\": [3,2,2,2] },{\"order\": [0,0,1,1] ,\"won\": [0,7,1,1] },{\"order\": [3,3,1,1] ,\"won\": [4,2,1,2] } ]";
			}
		}

        if (position == 3) {
			if (place == 1) {
				scoreList = "[{\"order\": [0,1,0,1] ,\"won\": [0,1,0,0] },{\"order\": [0,0,2,1] ,\"won\": [0,0,2,0] },{\"order\": [2,3,0,1] ,\"won\": [1,2,0,0] },{\"order\": [1,2,1,1] ,\"won\": [1,0,2,1] },{\"order\": [1,2,3,0] ,\"won\": [1,1,3,0] },{\"order\": [0,1,0,1] ,\"won\": [1,4,0,1] },{\"order\": [3,4,0,1] ,\"won\": [2,3,1,1] },{\"order\": [1,1,4,4] ,\"won\": [1,2,4,2] },{\"order\": [2,3,1,4] ,\"won\": [4,2,2,1] },{\"order\": [2,4,0,1] ,\"won\": [4,4,0,1] },{\"order\": [4,2,3,2] ,\"won\": [3,2,3,2] },{\"order\": [1,0,2,4] ,\"won\": [1,2,2,4] },{\"order\": [2,2,4,4] ,\"won\": [2,0,4,2] },{\"order\": [0,0,1,0] ,\"won\": [1,3,1,2] },{\"order\": [2,0,2,3] ,\"won\": [1,1,3,1] },{\"order\": [2,0,2,2] ,\"won\": [1,0,2,2] },{\"order\": [2,0,2,1] ,\"won\": [2,0,1,1] },{\"order\": [2,1,0,1] ,\"won\": [1,1,0,1] },{\"order\": [1,0,0,0] ,\"won\": [1,0,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [1,0,5,6] ,\"won\": [0,1,5,3] },{\"order\": [2,2,3,3] ,\"won\": [2,2,3,2] },{\"order\": [1,0,0,1] ,\"won\": [1,7,0,1] },{\"order\": [1,3,3,1] ,\"won\": [1,2,4,2] } ]";
			}
			if (place == 2) {
				scoreList = "[{\"order\": [0,1,0,1] ,\"won\": [0,0,0,1] },{\"order\": [2,1,0,0] ,\"won\": [2,0,0,0] },{\"order\": [0,1,2,3] ,\"won\": [0,0,1,2] },{\"order\": [1,1,1,2] ,\"won\": [2,1,1,0] },{\"order\": [3,0,1,2] ,\"won\": [3,0,1,1] },{\"order\": [0,1,0,1] ,\"won\": [0,1,1,4] },{\"order\": [0,1,3,4] ,\"won\": [1,1,2,3] },{\"order\": [4,4,1,1] ,\"won\": [4,2,1,2] },{\"order\": [1,4,2,3] ,\"won\": [2,1,4,2] },{\"order\": [0,1,2,4] ,\"won\": [0,1,4,4] },{\"order\": [3,2,4,2] ,\"won\": [3,2,3,2] },{\"order\": [2,4,1,0] ,\"won\": [2,4,1,2] },{\"order\": [4,4,2,2] ,\"won\": [4,2,2,0] },{\"order\": [1,0,0,0] ,\"won\": [1,2,1,3] },{\"order\": [2,3,2,0] ,\"won\": [3,1,1,1] },{\"order\": [2,2,2,0] ,\"won\": [2,2,1,0] },{\"order\": [2,1,2,0] ,\"won\": [1,1,2,0] },{\"order\": [0,1,2,1] ,\"won\": [0,1,1,1] },{\"order\": [0,0,1,0] ,\"won\": [1,0,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,1,0,0] },{\"order\": [5,6,1,0] ,\"won\": [5,3,0,1] },{\"order\": [3,3,2,2] ,\"won\": [3,2,2,2] },{\"order\": [0,1,1,0] ,\"won\": [0,1,1,7] },{\"order\": [3,1,1,3] ,\"won\": [4,2,1,2] } ]";
			}
			if (place == 3) {
				scoreList = "[{\"order\": [0,1,1,0] ,\"won\": [0,1,0,0] },{\"order\": [2,0,1,0] ,\"won\": [2,0,0,0] },{\"order\": [0,3,1,2] ,\"won\": [0,2,0,1] },{\"order\": [1,2,1,1] ,\"won\": [2,0,1,1] },{\"order\": [3,2,0,1] ,\"won\": [3,1,0,1] },{\"order\": [0,1,1,0] ,\"won\": [0,4,1,1] },{\"order\": [0,4,1,3] ,\"won\": [1,3,1,2] },{\"order\": [4,1,4,1] ,\"won\": [4,2,2,1] },{\"order\": [1,3,4,2] ,\"won\": [2,2,1,4] },{\"order\": [0,4,1,2] ,\"won\": [0,4,1,4] },{\"order\": [3,2,2,4] ,\"won\": [3,2,2,3] },{\"order\": [2,0,4,1] ,\"won\": [2,2,4,1] },{\"order\": [4,2,4,2] ,\"won\": [4,0,2,2] },{\"order\": [1,0,0,0] ,\"won\": [1,3,2,1] },{\"order\": [2,0,3,2] ,\"won\": [3,1,1,1] },{\"order\": [2,0,2,2] ,\"won\": [2,0,2,1] },{\"order\": [2,0,1,2] ,\"won\": [1,0,1,2] },{\"order\": [0,1,1,2] ,\"won\": [0,1,1,1] },{\"order\": [0,0,0,1] ,\"won\": [1,0,0,1] },{\"order\": [0,0,0,0] ,\"won\": [0,0,1,0] },{\"order\": [5,0,6,1] ,\"won\": [5,1,3,0] },{\"order\": [3,2,3,2] ,\"won\": [3,2,2,2] },{\"order\": [0,0,1,1] ,\"won\": [0,7,1,1] },{\"order\": [3,3,1,1] ,\"won\": [4,2,2,1] } ]";
			}
			if (place == 4) {
				scoreList = "[{\"order\": [0,0,1,1] ,\"won\": [0,0,1,0] },{\"order\": [2,0,0,1] ,\"won\": [2,0,0,0] },{\"order\": [0,2,3,1] ,\"won\": [0,1,2,0] },{\"order\": [1,1,2,1] ,\"won\": [2,1,0,1] },{\"order\": [3,1,2,0] ,\"won\": [3,1,1,0] },{\"order\": [0,0,1,1] ,\"won\": [0,1,4,1] },{\"order\": [0,3,4,1] ,\"won\": [1,2,3,1] },{\"order\": [4,1,1,4] ,\"won\": [4,1,2,2] },{\"order\": [1,2,3,4] ,\"won\": [2,4,2,1] },{\"order\": [0,2,4,1] ,\"won\": [0,4,4,1] },{\"order\": [3,4,2,2] ,\"won\": [3,3,2,2] },{\"order\": [2,1,0,4] ,\"won\": [2,1,2,4] },{\"order\": [4,2,2,4] ,\"won\": [4,2,0,2] },{\"order\": [1,0,0,0] ,\"won\": [1,1,3,2] },{\"order\": [2,2,0,3] ,\"won\": [3,1,1,1] },{\"order\": [2,2,0,2] ,\"won\": [2,1,0,2] },{\"order\": [2,2,0,1] ,\"won\": [1,2,0,1] },{\"order\": [0,2,1,1] ,\"won\": [0,1,1,1] },{\"order\": [0,1,0,0] ,\"won\": [1,1,0,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [5,1,0,6] ,\"won\": [5,0,1,3] },{\"order\": [3,2,2,3] ,\"won\": [3,2,2,2] },{\"order\": [0,1,0,1] ,\"won\": [0,1,7,1] },{\"order\": [3,1,3,1] ,\"won\": [4,1,2,2] } ]";
			}
		}

		if (position == 4) {
			if (place == 1) {
				scoreList = "[{\"order\": [1,1,0,0] ,\"won\": [0,1,0,0] },{\"order\": [1,0,0,2] ,\"won\": [0,0,0,2] },{\"order\": [1,3,2,0] ,\"won\": [0,2,1,0] },{\"order\": [1,2,1,1] ,\"won\": [1,0,1,2] },{\"order\": [0,2,1,3] ,\"won\": [0,1,1,3] },{\"order\": [1,1,0,0] ,\"won\": [1,4,1,0] },{\"order\": [1,4,3,0] ,\"won\": [1,3,2,1] },{\"order\": [4,1,1,4] ,\"won\": [2,2,1,4] },{\"order\": [4,3,2,1] ,\"won\": [1,2,4,2] },{\"order\": [1,4,2,0] ,\"won\": [1,4,4,0] },{\"order\": [2,2,4,3] ,\"won\": [2,2,3,3] },{\"order\": [4,0,1,2] ,\"won\": [4,2,1,2] },{\"order\": [4,2,2,4] ,\"won\": [2,0,2,4] },{\"order\": [0,0,0,1] ,\"won\": [2,3,1,1] },{\"order\": [3,0,2,2] ,\"won\": [1,1,1,3] },{\"order\": [2,0,2,2] ,\"won\": [2,0,1,2] },{\"order\": [1,0,2,2] ,\"won\": [1,0,2,1] },{\"order\": [1,1,2,0] ,\"won\": [1,1,1,0] },{\"order\": [0,0,1,0] ,\"won\": [0,0,1,1] },{\"order\": [0,0,0,0] ,\"won\": [1,0,0,0] },{\"order\": [6,0,1,5] ,\"won\": [3,1,0,5] },{\"order\": [3,2,2,3] ,\"won\": [2,2,2,3] },{\"order\": [1,0,1,0] ,\"won\": [1,7,1,0] },{\"order\": [1,3,1,3] ,\"won\": [2,2,1,4] } ]";
			}
			if (place == 2) {
				scoreList = "[{\"order\": [0,1,1,0] ,\"won\": [0,1,0,0] },{\"order\": [2,0,1,0] ,\"won\": [2,0,0,0] },{\"order\": [0,3,1,2] ,\"won\": [0,2,0,1] },{\"order\": [1,2,1,1] ,\"won\": [2,0,1,1] },{\"order\": [3,2,0,1] ,\"won\": [3,1,0,1] },{\"order\": [0,1,1,0] ,\"won\": [0,4,1,1] },{\"order\": [0,4,1,3] ,\"won\": [1,3,1,2] },{\"order\": [4,1,4,1] ,\"won\": [4,2,2,1] },{\"order\": [1,3,4,2] ,\"won\": [2,2,1,4] },{\"order\": [0,4,1,2] ,\"won\": [0,4,1,4] },{\"order\": [3,2,2,4] ,\"won\": [3,2,2,3] },{\"order\": [2,0,4,1] ,\"won\": [2,2,4,1] },{\"order\": [4,2,4,2] ,\"won\": [4,0,2,2] },{\"order\": [1,0,0,0] ,\"won\": [1,3,2,1] },{\"order\": [2,0,3,2] ,\"won\": [3,1,1,1] },{\"order\": [2,0,2,2] ,\"won\": [2,0,2,1] },{\"order\": [2,0,1,2] ,\"won\": [1,0,1,2] },{\"order\": [0,1,1,2] ,\"won\": [0,1,1,1] },{\"order\": [0,0,0,1] ,\"won\": [1,0,0,1] },{\"order\": [0,0,0,0] ,\"won\": [0,0,1,0] },{\"order\": [5,0,6,1] ,\"won\": [5,1,3,0] },{\"order\": [3,2,3,2] ,\"won\": [3,2,2,2] },{\"order\": [0,0,1,1] ,\"won\": [0,7,1,1] },{\"order\": [3,3,1,1] ,\"won\": [4,2,2,1] } ]";
			}
			if (place == 3) {
				scoreList = "[{\"order\": [0,1,0,1] ,\"won\": [0,1,0,0] },{\"order\": [0,0,2,1] ,\"won\": [0,0,2,0] },{\"order\": [2,3,0,1] ,\"won\": [1,2,0,0] },{\"order\": [1,2,1,1] ,\"won\": [1,0,2,1] },{\"order\": [1,2,3,0] ,\"won\": [1,1,3,0] },{\"order\": [0,1,0,1] ,\"won\": [1,4,0,1] },{\"order\": [3,4,0,1] ,\"won\": [2,3,1,1] },{\"order\": [1,1,4,4] ,\"won\": [1,2,4,2] },{\"order\": [2,3,1,4] ,\"won\": [4,2,2,1] },{\"order\": [2,4,0,1] ,\"won\": [4,4,0,1] },{\"order\": [4,2,3,2] ,\"won\": [3,2,3,2] },{\"order\": [1,0,2,4] ,\"won\": [1,2,2,4] },{\"order\": [2,2,4,4] ,\"won\": [2,0,4,2] },{\"order\": [0,0,1,0] ,\"won\": [1,3,1,2] },{\"order\": [2,0,2,3] ,\"won\": [1,1,3,1] },{\"order\": [2,0,2,2] ,\"won\": [1,0,2,2] },{\"order\": [2,0,2,1] ,\"won\": [2,0,1,1] },{\"order\": [2,1,0,1] ,\"won\": [1,1,0,1] },{\"order\": [1,0,0,0] ,\"won\": [1,0,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,0,0,1] },{\"order\": [1,0,5,6] ,\"won\": [0,1,5,3] },{\"order\": [2,2,3,3] ,\"won\": [2,2,3,2] },{\"order\": [1,0,0,1] ,\"won\": [1,7,0,1] },{\"order\": [1,3,3,1] ,\"won\": [1,2,4,2] } ]";
			}
			if (place == 4) {
				scoreList = "[{\"order\": [0,1,0,1] ,\"won\": [0,0,0,1] },{\"order\": [2,1,0,0] ,\"won\": [2,0,0,0] },{\"order\": [0,1,2,3] ,\"won\": [0,0,1,2] },{\"order\": [1,1,1,2] ,\"won\": [2,1,1,0] },{\"order\": [3,0,1,2] ,\"won\": [3,0,1,1] },{\"order\": [0,1,0,1] ,\"won\": [0,1,1,4] },{\"order\": [0,1,3,4] ,\"won\": [1,1,2,3] },{\"order\": [4,4,1,1] ,\"won\": [4,2,1,2] },{\"order\": [1,4,2,3] ,\"won\": [2,1,4,2] },{\"order\": [0,1,2,4] ,\"won\": [0,1,4,4] },{\"order\": [3,2,4,2] ,\"won\": [3,2,3,2] },{\"order\": [2,4,1,0] ,\"won\": [2,4,1,2] },{\"order\": [4,4,2,2] ,\"won\": [4,2,2,0] },{\"order\": [1,0,0,0] ,\"won\": [1,2,1,3] },{\"order\": [2,3,2,0] ,\"won\": [3,1,1,1] },{\"order\": [2,2,2,0] ,\"won\": [2,2,1,0] },{\"order\": [2,1,2,0] ,\"won\": [1,1,2,0] },{\"order\": [0,1,2,1] ,\"won\": [0,1,1,1] },{\"order\": [0,0,1,0] ,\"won\": [1,0,1,0] },{\"order\": [0,0,0,0] ,\"won\": [0,1,0,0] },{\"order\": [5,6,1,0] ,\"won\": [5,3,0,1] },{\"order\": [3,3,2,2] ,\"won\": [3,2,2,2] },{\"order\": [0,1,1,0] ,\"won\": [0,1,1,7] },{\"order\": [3,1,1,3] ,\"won\": [4,2,1,2] } ]";
			}
		}
			
		// The text is returned as it stands, without any parsing or checking; turning it into data
		// is up to the caller.
		return scoreList;
	}
}
