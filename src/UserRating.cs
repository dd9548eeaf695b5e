/// <summary>
/// Parses a player's rating response string into flat fields plus nested medals, boosters and promo
/// data, keeping the parsed node so the ToString overloads can echo it. Scalars use the JSON
/// library's conversions, which fall back to defaults, while league and group go through Enum.Parse
/// and the VIP end date through DateTime.Parse, so bad text there throws and aborts the whole
/// constructor.
/// </summary>
public struct UserRating
{
	private SimpleJSON.JSONNode _node;					// храним оригинал ответа
    
	public string ScreenName;							// ник
	public bool Online;									// онлайн ли
	public string Country;								// страна
	public int Coins;
	public int Chips;
	public float Points;								// текущие очки в рейтинге
	public float PointsChange;							// изменение в очках после последней партии
	public string Photo;								// урл фотографии
	public int Position;								// позиция в рейтинге
	public JLeague League;								// текущая лига
	public int LeaguePosition;							// позиция в лиге
	public int Division;								// текущий дивизион
	public int DivisionPosition;						// позиция в дивизионе
	public float DivisionMin;							// нижний предел дивизиона в очках
	public float DivisionMax;							// верхний предел дивизиона в очках
	public int FirstPlace;								// количество первых мест
	public int SecondPlace;								// количество вторых мест
	public int ThirdPlace;								// количество третьих мест
	public int ForthPlace;								// количество четвертых мест
	public ProfileType Group;
	public System.DateTime VipEndDate;

	public PromoInfo PromoDTO;

	public UsersMedal[] Medals;
	public UsersBooster[] Boosters;

	public UserRating(string value)
    {
        _node = SimpleJSON.JSONNode.Parse(value);

		ScreenName = _node["screen_name"].Value;
		Online = _node["online"].AsBool;
		Country = _node["country"].Value;
		Coins = _node["coins"].AsInt;
		Chips = _node["chips"].AsInt;
		Points = _node["points"].AsFloat;
		PointsChange = _node["points_change"].AsFloat;
		Photo = _node["photo"].Value;
		Position = _node["position"].AsInt;
        // Enum.Parse accepts a member name or a numeric string; any other text throws.
        League = (JLeague)System.Enum.Parse(typeof(JLeague), _node["league"].Value);
		LeaguePosition = _node["league_position"].AsInt;
		Division = _node["division"].AsInt;
		DivisionPosition = _node["division_position"].AsInt;
		DivisionMin = _node["division_min"].AsFloat;
		DivisionMax = _node["division_max"].AsFloat;
		FirstPlace = _node["first_place"].AsInt;
		SecondPlace = _node["second_place"].AsInt;
		ThirdPlace = _node["third_place"].AsInt;
		ForthPlace = _node["forth_place"].AsInt;
		Group = (ProfileType)System.Enum.Parse(typeof(ProfileType), _node["group"].Value);
		// MinValue stands for no VIP end date and remains when group_until is missing or "0".
		VipEndDate = System.DateTime.MinValue;

		if (_node ["group_until"] != null && !_node["group_until"].Value.Equals ("0")) 
		{
			// Text without an offset parses as unspecified kind, which ToUniversalTime treats as
			// local time before converting.
			VipEndDate = System.DateTime.Parse (_node ["group_until"].Value).ToUniversalTime ();
		}

		// PromoInfo receives the whole response node, not a sub-object.
		PromoDTO = new PromoInfo (_node);

		// Medals and Boosters start empty, so a missing key yields a zero-length array, never
		// null.
		Medals = new UsersMedal[0];
		if (_node ["medals"] != null) 
		{
			int count = _node ["medals"].Count;
			Medals = new UsersMedal[count];

			for (int i = 0; i < count; ++i) 
			{
				Medals [i] = new UsersMedal (_node ["medals"] [i]);
			}
		}

		Boosters = new UsersBooster[0];
		if (_node ["boosters"] != null) 
		{
			int count = _node ["boosters"].Count;
			Boosters = new UsersBooster[count];

			for (int i = 0; i < count; ++i) 
			{
				Boosters [i] = new UsersBooster (_node ["boosters"] [i]); 
			}
		}
    }

    public override string ToString()
    {
        if (_node == null) return "null";
        return _node.ToString();
    }

    public string ToString(string modificator)
    {
        if (_node == null) return "null";
        return _node.ToString(modificator);
    }
}
