/*
 * Checks the card model and trick scoring without a running game. CardValue is built from the
 * server's card fields, and its sprite code and joker fields are read back;
 * GameHelper.CalculateWinner is then given four-card tricks with different trumps and joker
 * options.
 */
using System.Collections.Generic;
using Xunit;

public class CardRulesTests
{
    [Fact]
    public void ServerCardFieldsBuildTheCardAndItsSpriteCode()
    {
        var ace = new CardValue("c1", 1, "A", "H", 0, 0, "0");
        // A nonzero colour makes the card a joker whatever rank and suit were sent, so its code
        // carries rank_15, suit_J and the colour.
        var joker = new CardValue("c2", 2, "5", "C", 1, (int)JokerOption.TakeMax, "S");

        Assert.Equal("rank_A suit_H", ace.GetCode());
        Assert.Equal(CardSuit.I, ace.OptionSuit);
        Assert.Equal(CardRank.rank_15, joker.Rank);
        Assert.Equal(CardSuit.J, joker.Suit);
        Assert.Equal(CardSuit.S, joker.OptionSuit);
        Assert.Equal("rank_15 suit_J colour_1", joker.GetCode());
    }

    [Fact]
    public void TrickGoesToLedSuitTrumpOrALeadingJokersAskedSuit()
    {
        var led = new List<CardValue>
        {
            new CardValue("a", 5, "10", "H", 0, 0, "0"),
            new CardValue("b", 6, "K", "H", 0, 0, "0"),
            new CardValue("c", 7, "A", "D", 0, 0, "0"),
            new CardValue("d", 8, "6", "S", 0, 0, "0")
        };
        // With spade trump the 6 of spades beats every heart; with club trump and no club down,
        // the king of hearts wins the led suit over the off-suit ace.
        Assert.Equal("d", GameHelper.CalculateWinner(led, CardSuit.S).Id);
        Assert.Equal("b", GameHelper.CalculateWinner(led, CardSuit.C).Id);

        var jokerLeads = new List<CardValue>
        {
            new CardValue("j", 5, "5", "J", 0, (int)JokerOption.TakeMax, "D"),
            new CardValue("x", 6, "K", "H", 0, 0, "0"),
            new CardValue("y", 7, "A", "D", 0, 0, "0"),
            new CardValue("z", 8, "7", "C", 0, 0, "0")
        };
        // A leading TakeMax joker asking for diamonds wins outright.
        Assert.Equal("j", GameHelper.CalculateWinner(jokerLeads, CardSuit.S).Id);

        jokerLeads[0] = new CardValue("j", 5, "5", "J", 0, (int)JokerOption.Take, "D");
        // With Take, the highest diamond wins unless a trump is down; with club trump, the 7 of
        // clubs wins.
        Assert.Equal("y", GameHelper.CalculateWinner(jokerLeads, CardSuit.S).Id);
        Assert.Equal("z", GameHelper.CalculateWinner(jokerLeads, CardSuit.C).Id);

        jokerLeads[0] = new CardValue("j", 5, "5", "J", 0, (int)JokerOption.PutUnder, "0");
        // With PutUnder and no spade on the table, the king of hearts that follows the joker wins.
        Assert.Equal("x", GameHelper.CalculateWinner(jokerLeads, CardSuit.S).Id);
    }
}
