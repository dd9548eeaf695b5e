/*
 * Parses a user profile JSON string into a struct, reading every field from its "data" object:
 * text with Value, numbers with AsInt. The parsed tree is kept so ToString can serialise it back.
 */
using SimpleJSON;

public struct UserProfile
{
	/// <summary>
	/// The parsed tree is kept for both ToString overloads; copies of the struct share this same
	/// node.
	/// </summary>
	private JSONNode _node;

	public string Uid;

	public string ScreenName;

	public string Email;

	public string Photo;

	public string Photo102;

	public string Photo113;

	public string Photo144;

	public string Photo210;

	public string PayedGroup;

	public string Country;

	public int Coins;

	public string League;

	public int Division;

	public int PromoGameWin;

	public int PromoGameLoose;

	public int GamesCount;

	public int ClassicLeague;

	public int ClassicBestLeague;

	public int ClassicBestPlace;

	public int PopularLeague;

	public int PopularBestLeague;

	public int PopularBestPlace;

	public int NegativeLeague;

	public int NegativeBestLeague;

	public int NegativeBestPlace;

	public UserProfile(string value)
	{
		this._node = JSON.Parse(value);
		this.Uid = this._node["data"]["id"].Value;
		this.ScreenName = this._node["data"]["screen_name"].Value;
		this.Email = this._node["data"]["email"].Value;
		// The full-size photo URL and four thumbnail URLs, each read from url under photo and its
		// thumb102, thumb113, thumb144 and thumb210 children.
		this.Photo = this._node["data"]["photo"]["url"].Value;
		this.Photo102 = this._node["data"]["photo"]["thumb102"]["url"].Value;
		this.Photo113 = this._node["data"]["photo"]["thumb113"]["url"].Value;
		this.Photo144 = this._node["data"]["photo"]["thumb144"]["url"].Value;
		this.Photo210 = this._node["data"]["photo"]["thumb210"]["url"].Value;
		this.PayedGroup = this._node["data"]["payed_group"].Value;
		this.Country = this._node["data"]["country"].Value;
		this.Coins = this._node["data"]["coins"].AsInt;
		// League is kept as raw text here, whereas UsersInfo parses its league into JLeague.
		this.League = this._node["data"]["league"].Value;
		this.Division = this._node["data"]["division"].AsInt;
		this.PromoGameWin = this._node["data"]["promo_game_win"].AsInt;
		this.PromoGameLoose = this._node["data"]["promo_game_loose"].AsInt;
		this.GamesCount = this._node["data"]["games_cnt"].AsInt;
		// The classic, popular and negative groups each carry a current league, best league and
		// best place as integers.
		this.ClassicLeague = this._node["data"]["classic_league"].AsInt;
		this.ClassicBestLeague = this._node["data"]["classic_best_league"].AsInt;
		this.ClassicBestPlace = this._node["data"]["classic_best_place"].AsInt;
		this.PopularLeague = this._node["data"]["popular_league"].AsInt;
		this.PopularBestLeague = this._node["data"]["popular_best_league"].AsInt;
		this.PopularBestPlace = this._node["data"]["popular_best_place"].AsInt;
		this.NegativeLeague = this._node["data"]["negative_league"].AsInt;
		this.NegativeBestLeague = this._node["data"]["negative_best_league"].AsInt;
		this.NegativeBestPlace = this._node["data"]["negative_best_place"].AsInt;
	}

	/// <summary>
	/// Returns the stored tree as text, including any keys not copied into fields.
	/// </summary>
	public override string ToString()
	{
		return this._node.ToString();
	}

	/// <summary>
	/// Passes modificator to the node's own ToString overload unchanged.
	/// </summary>
	public string ToString(string modificator)
	{
		return this._node.ToString(modificator);
	}
}
