/*
 * Holds one card's rank, suit, colour, option and status, parsed from strings in the constructor.
 * EqualsIdentity compares Id only, while EqualsValue and GetCode use suit and rank, adding colour
 * when the suit is J.
 */
using System;
using UnityEngine;

public class CardValue
{
    protected CardRank _rank;
    protected CardSuit _suit;
    protected int _colour;
    protected JokerOption _option;
    protected CardSuit _optionSuit;
    protected int _status; // позиция в руке, на столе или пакуне или на земле, где лежит
    protected bool _marked;
    protected string _id = string.Empty;

    /// <summary>
    /// A rank string r must name the member "rank_" + r, and suit must name a CardSuit member, or
    /// Enum.Parse throws. Rank "5" ignores suit and gives rank_15 of suit J.
    /// </summary>
    public CardValue(string id, int status, string rank, string suit, int colour, int option, string optionSuit)
    {
        _id = id;

        if(rank.Equals("5"))
        {
            _rank = CardRank.rank_15;
            _suit = CardSuit.J;
        } 
        else
        {
            _rank = (CardRank)Enum.Parse(typeof(CardRank), "rank_" + rank);
            _suit = (CardSuit)Enum.Parse(typeof(CardSuit), suit);
        }

        _colour = colour;
        _option = (JokerOption)option;
        // An option suit of "0" becomes the enum default instead of being parsed.
        _optionSuit = optionSuit.Equals("0") ? default(CardSuit) : (CardSuit)Enum.Parse(typeof(CardSuit), optionSuit);

        _status = status;
    }

    public string Id
    {
        get { return _id; }
    }

    public CardRank Rank
    {
        get { return _rank; }
    }

    public CardSuit Suit
    {
        get { return _suit; }
    }

    public int Colour
    {
        get { return _colour; }
    }

    public int Status
    {
        get { return _status; }
    }

    public JokerOption Option
    {
        get { return _option; }
    }

    public CardSuit OptionSuit
    {
        get { return _optionSuit; }
    }

    public bool Marked
    {
        get { return _marked; }
        set { _marked = value; }
    }

    /// <summary>
    /// Leaving out optionSuit sets it to CardSuit.I.
    /// </summary>
    public void SetOption(JokerOption option, CardSuit optionSuit = CardSuit.I) {
        _option = option;
        _optionSuit = optionSuit;
    }

    public string GetCode()
    {
        if (Suit == CardSuit.J)
        {
            // Colour is added only for suit J, so J cards of different colour get different codes.
            return string.Format("{0} suit_{1} colour_{2}", Rank.ToString(), Suit.ToString(), Colour);
        }
        return string.Format("{0} suit_{1}", Rank.ToString(), Suit.ToString());
    }

    public static string GetEmptyCode()
    {
        return "rank_I suit_I";
    }

    public bool EqualsIdentity(CardValue other)
    {
        if (other == null)
        {
            return false;
        }
        return Id.Equals(other.Id);
    }

    /// <summary>
    /// Ignores Id, so two distinct cards can match here; colour counts only when this card's suit
    /// is J.
    /// </summary>
    public bool EqualsValue(CardValue other)
    {
        if (Suit == CardSuit.J)
        {
            if (Suit == other.Suit && Rank == other.Rank && Colour == other.Colour)
            {
                return true;
            }
            return false;
        }

        if (Suit == other.Suit && Rank == other.Rank)
        {
            return true;
        }
        return false;
    }
}
