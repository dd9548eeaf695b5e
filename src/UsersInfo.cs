/*
 * Parses a user summary JSON string into a struct: basic stats, league and positions, promotion
 * data read from the same top-level node, and a medals array built with one UsersMedal per
 * element.
 */
using System;
using SimpleJSON;

public struct UsersInfo
{
	private JSONNode _node;

	public string ScreenName;

	public string Country;

	public int Coins;

	public int Chips;

	public float Points;

	public string Photo;

	public JLeague League;

	public int LeaguePosition;

	public int Division;

	public int DivisionPosition;

	public PromoInfo PromoDTO;

	public UsersMedal[] Medals;

	public UsersInfo(string value)
	{
		this._node = JSON.Parse(value);
		this.ScreenName = this._node["screen_name"].Value;
		this.Country = this._node["country"].Value;
		this.Coins = this._node["coins"].AsInt;
		this.Chips = this._node["chips"].AsInt;
		this.Points = this._node["points"].AsFloat;
		this.Photo = this._node["info"]["photo"].Value;
		// Enum.Parse is case-sensitive and throws ArgumentException when the text matches no
		// JLeague name.
		this.League = (JLeague)Enum.Parse(typeof(JLeague), this._node["league"].Value);
		this.LeaguePosition = this._node["league_position"].AsInt;
		this.Division = this._node["division"].AsInt;
		this.DivisionPosition = this._node["division_position"].AsInt;
		this.PromoDTO = new PromoInfo(this._node);
		// Starts as an empty array and is replaced only when the medals node compares non-null.
		this.Medals = new UsersMedal[0];
		if (this._node["medals"] != null)
		{
			int count = this._node["medals"].Count;
			this.Medals = new UsersMedal[count];
			for (int i = 0; i < count; i++)
			{
				this.Medals[i] = new UsersMedal(this._node["medals"][i]);
			}
		}
	}

	public override string ToString()
	{
		// A default struct has no parsed node, and both overloads return the text "null" for it.
		if (this._node == null)
		{
			return "null";
		}
		return this._node.ToString();
	}

	public string ToString(string modificator)
	{
		if (this._node == null)
		{
			return "null";
		}
		return this._node.ToString(modificator);
	}
}
