public struct GameListDTO 
{
	private SimpleJSON.JSONNode _node;	// храним оригинал ответа

	public int PrivateGames;			// закрытых мест для игры
	public int PrivateRooms;			// закрытых комнат
	public int PublicGames;				// открытых мест для игры
	public int PublicRooms;				// открытых комнат

	/// <summary>
	/// Parses the reply and reads four counters. A missing key reads as 0.
	/// </summary>
	public GameListDTO(string value)
	{
		// парсим ответ и заполняем параметры
		_node = SimpleJSON.JSONNode.Parse(value);

		PrivateGames = _node["private_games"].AsInt;
		// The key here is singular, "private_room", unlike "public_rooms".
		PrivateRooms = _node["private_room"].AsInt;
		PublicGames = _node["public_games"].AsInt;
		PublicRooms = _node["public_rooms"].AsInt;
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
