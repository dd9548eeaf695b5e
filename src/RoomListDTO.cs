/// <summary>
/// Данные о комнате (комната - пре-игровое лобби)
/// </summary>
public struct RoomInfo
{
    SimpleJSON.JSONNode _node;					// данные оригинала

	public string RoomId;						// id комнаты
	public int Bid;								// ставка в чипах в комнате
	public int GameType;						// тип игры
	public bool Short;							// игра с уширенной колодой (36 или 52 карты в колоде)
	public string Name;							// название комнаты
	public string GameId;						// id игры в комнате
	public string Master;						// id игрока который создал комнату
	public bool Passcode;						// закрытая ли комната (true - закрыта, false - открыта)
    public int Privacy;                         // Privacy level
	public System.Collections.Generic.List<UserItem> Players;	// cписок пользователей в комнате

    /// <summary>
    /// Keeps a reference to the passed node rather than a parsed copy.
    /// </summary>
    public RoomInfo(SimpleJSON.JSONNode node) {
        _node = node;					
        
		RoomId = _node["id"].Value; 
		Bid = _node ["bid"].AsInt;								
		GameId = _node["game"].Value;						
		GameType = _node ["gametype"].AsInt;				
		Master = _node["master"].Value;						
		Name = _node["name"].Value;							
		Passcode = _node["passcode"].AsBool;				
        Privacy = _node["privacy"].AsInt;
		Short = _node["short"].AsBool;                      
		Players = new System.Collections.Generic.List<UserItem>();
		
		// A missing "players" gives Count 0, so Players ends up empty.
		int cnt = _node ["players"].Count;
		for(int i = 0; i < cnt; ++i)
		{
			UserItem item = new UserItem (_node ["players"] [i]);

			Players.Add (item);
		}
    }

    public override string ToString()
    {
        if (_node == null) return "null";
        return _node.ToString();
    }

    public string ToString(string aPrefix)
    {
        if (_node == null) return "null";
        return _node.ToString(aPrefix);
    }
}

/// <summary>
/// Данные об удачно созданной комнате
/// </summary>
public struct RoomPrepareDTO
{
    SimpleJSON.JSONNode _node;					// оригинал

	public int GameType;						// тип игры
	public bool Short;							// игра с уширенной колодой (36 или 52 карты в колоде)
	public string Name;							// название комнаты
	public int Bid;								// ставка в комнате
	public string PassCode;						// пароль комнаты
	public string RoomId;						// id комнаты
	public string GameId;						// id игры в комнате
	public string Master;						// id создателя комнаты

	/// <summary>
	/// The string and node constructors read the same keys; keep both in step when a key changes.
	/// </summary>
	public RoomPrepareDTO(string value)
    {
        _node = SimpleJSON.JSONNode.Parse(value);

		// Reply keys are "room_id" and "game_id", unlike RoomInfo's "id" and "game".
		RoomId = _node["room_id"].Value;
		Bid = _node["bid"].AsInt;
		GameType = _node ["gametype"].AsInt;
		Name = _node ["name"].Value;
		Short = _node["short"].AsBool;
		PassCode = _node["passcode"].Value;
		GameId = _node ["game_id"].Value;
		Master = _node ["master"].Value;
    }

	public RoomPrepareDTO(SimpleJSON.JSONNode node)
	{
		_node = node;

		RoomId = _node["room_id"].Value;
		Bid = _node["bid"].AsInt;
		GameType = _node ["gametype"].AsInt;
		Name = _node ["name"].Value;
		Short = _node["short"].AsBool;
		PassCode = _node["passcode"].Value;
		GameId = _node ["game_id"].Value;
		Master = _node ["master"].Value;
	}

    /// <summary>
    /// No null check here, unlike the structs above; this throws on a default-constructed value.
    /// </summary>
    public override string ToString()
    {
        return _node.ToString();
    }

    public string ToString(string aPrefix)
    {
        return _node.ToString(aPrefix);
    }
}

/// <summary>
/// Данные об удачном подключении к комнате
/// </summary>
public struct RoomJoinDTO 
{
	SimpleJSON.JSONNode _node;					// оригинал

    public string RoomId;						// id комнаты
    public string GameId;						// id игры в комнате
	public string Master;						// id игрока создавшего комнату
	public string Error;						// текст ошибки

	/// <summary>
	/// Every field stays null when its key is absent, so a null RoomId together with a non-null
	/// Error tells a failed join.
	/// </summary>
	public RoomJoinDTO(string value)
    {
        _node = SimpleJSON.JSONNode.Parse(value);

		RoomId = null;
		GameId = null;
		Master = null;
		Error = null;

		if(_node["room"] != null)
		{
			RoomId = _node["room"].Value;
		}

		if(_node["game"] != null)
		{
			GameId = _node ["game"].Value;
		}

		if (_node ["error"] != null) 
		{
			Error = _node ["error"].Value;
		}

		if(_node["master"] != null)
		{
			Master = _node ["master"].Value;
		}
    }

	/// <summary>
	/// Same logic as the string constructor, applied to a node that has already been parsed.
	/// </summary>
	public RoomJoinDTO(SimpleJSON.JSONNode node)
	{
		_node = node;

		RoomId = null;
		GameId = null;
		Master = null;
		Error = null;

		if(_node["room"] != null)
		{
			RoomId = _node["room"].Value;
		}

		if(_node["game"] != null)
		{
			GameId = _node ["game"].Value;
		}

		if (_node ["error"] != null) 
		{
			Error = _node ["error"].Value;
		}

		if(_node["master"] != null)
		{
			Master = _node ["master"].Value;
		}
	}

    public override string ToString()
    {
        return _node.ToString();
    }

    public string ToString(string aPrefix)
    {
        return _node.ToString(aPrefix);
    }
}

/// <summary>
/// Данные о игроке
/// </summary>
public struct UserItem 
{
	SimpleJSON.JSONNode _node;				// данные оригинала

	public string Id;						// id игрока
	public string Country;					// страна игрока
	public int Division;					// дивизион
	public JLeague League;					// лига
	public int Position;					// позиция в рейтинге
	public float Rating;					// рейтинг в очках
	public string ScreenName;				// ник игрока

	public bool Online;						// онлайн ли
	public string Photo;					// фото игрока
	public string Thumb;					// фото нормального размера
	public string ThumbSmall;				// фото маленького размера
	public string Uid;						// uid игрока

	/// <summary>
	/// Both constructors share the same mapping; the string one parses first.
	/// </summary>
	public UserItem(string value)
    {
        _node = SimpleJSON.JSONNode.Parse(value);
        Id = _node["id"].Value;
        Country = _node["country"].Value;
		Division = _node ["division"].AsInt;
        // Throws when "league" is missing or unknown, which also aborts the enclosing room or game
        // parse.
        League = (JLeague)System.Enum.Parse(typeof(JLeague), _node["league"].Value);
		Position = _node ["position"].AsInt;
        Country = _node["country"].Value;
		Rating = _node ["rating"].AsFloat;
		ScreenName = _node ["screen_name"].Value;

		// Any nonzero "state" counts as online.
		Online = _node ["state"].AsInt == 0 ? false : true;
		// A value of "0" means no image and becomes null. A missing key gives the empty string
		// instead.
		Photo = _node ["photo"].Value.Equals ("0") ? null : _node ["photo"].Value;
		Thumb = _node ["thumb"].Value.Equals ("0") ? null : _node ["thumb"].Value;
		ThumbSmall = _node ["thumb_small"].Value.Equals ("0") ? null : _node ["thumb_small"].Value;
		Uid = _node["uid"].Value;
    }

	public UserItem(SimpleJSON.JSONNode node)
	{
		_node = node;
		Id = _node["id"].Value;
		Country = _node["country"].Value;
		Division = _node ["division"].AsInt;
		League = (JLeague)System.Enum.Parse(typeof(JLeague), _node["league"].Value);
		Position = _node ["position"].AsInt;
		Country = _node["country"].Value;
		Rating = _node ["rating"].AsFloat;
		ScreenName = _node ["screen_name"].Value;

		Online = _node ["state"].AsInt == 0 ? false : true;
		Photo = _node ["photo"].Value.Equals ("0") ? null : _node ["photo"].Value;
		Thumb = _node ["thumb"].Value.Equals ("0") ? null : _node ["thumb"].Value;
		ThumbSmall = _node ["thumb_small"].Value.Equals ("0") ? null : _node ["thumb_small"].Value;
		Uid = _node["uid"].Value;
	}

    public override string ToString()
    {
        return _node.ToString();
    }

    public string ToString(string aPrefix)
    {
        return _node.ToString(aPrefix);
    }
}

/// <summary>
/// Данные о купленном на сервере товаре
/// </summary>
public struct ServerProduct
{
	public string product_id;
	public string name_rus;
	public string codename;
	public string product_type;
	public int product_size;
	public int price;
	public string category;

    public CurrencyType currency;
    public int priority;

    public ServerProduct (SimpleJSON.JSONNode node)
    {
        product_id = node ["id"].Value;
        name_rus = node ["name_rus"].Value;
        codename = node ["codename"].Value;
        category = node ["category"].Value;
        product_type = node ["product_type"].Value;
        product_size = node ["product_size"].AsInt;
        // The price is read as a float and rounded to the nearest int, e.g. 99.5 becomes 100,
        // because Mathf.RoundToInt rounds halves to even.
        price = UnityEngine.Mathf.RoundToInt(node ["price"].AsFloat);
        // The integer is cast directly; an undefined value yields an unnamed CurrencyType.
        currency = (CurrencyType)node ["currency"].AsInt;
        priority = node ["priority"].AsInt;
    }
}

/// <summary>
/// Заказ, в случае, если валидация товара была з/в
/// </summary>
public struct ServerOrder
{
	public string user_id;
	public string product_id;

	public ServerOrder (SimpleJSON.JSONNode node)
	{
		user_id = node ["user_id"].Value;
		product_id = node ["product_id"].Value;
	}
}
