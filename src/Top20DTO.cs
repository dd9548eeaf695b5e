/// <summary>
/// Ячейка - ответ сервера по запросу на топ 20
/// </summary>
public struct Top20Item 
{
	/// <summary>
	/// User ID
	/// </summary>
	public string Uid;
	public int Coins;
	/// <summary>
	/// Ник
	/// </summary>
	public string ScreenName;
	/// <summary>
	/// Страна
	/// </summary>
	public string Country;
	/// <summary>
	/// Фото
	/// </summary>
	public string Photo;
	/// <summary>
	/// Текущая лига
	/// </summary>
	public JLeague League;
	/// <summary>
	/// Текущий дивизион
	/// </summary>
	public int Division;
	/// <summary>
	/// Текущие очки рейтинга
	/// </summary>
	public float Points;
	/// <summary>
	/// Текущее количество медалей
	/// </summary>
	public int Medals;

	/// <summary>
	/// Fills one row from a single element of the "data" array.
	/// </summary>
	public Top20Item(SimpleJSON.JSONNode node)
	{
		// Reads the key "uis", not "uid".
		Uid = node["uis"].Value;
		Coins = 0;
		// Coins may be absent from a row; it then stays 0.
		if (node ["coins"] != null) 
		{
			Coins = node ["coins"].AsInt;
		}
		ScreenName = node["screen_name"].Value;
		Country = node["country"].Value;
		Photo = node["photo"].Value;
		// Throws if "league" is not a JLeague name, which also aborts the whole Top20DTO.
		League = (JLeague)System.Enum.Parse(typeof(JLeague), node["league"].Value);
		Division = node["division"].AsInt;
		Points = node["points"].AsFloat;
		Medals = node["medals"].AsInt;
	}
}

/// <summary>
/// Ответ сервера по запросу на топ 20
/// </summary>
public struct Top20DTO 
{
    private SimpleJSON.JSONNode _node;						// храним оригинал ответа

	public Top20Item[] Items;								// 20 ячеек результата

	/// <summary>
	/// The array length follows the server reply and is not fixed at 20; it is empty when "data" is
	/// absent.
	/// </summary>
	public Top20DTO(string value)
    {
        _node = SimpleJSON.JSONNode.Parse(value);

		// заполняем массив с результатом
        Items = new Top20Item[0];
		if (_node["data"] != null)
        {
			int count = _node ["data"].Count;
            Items = new Top20Item[count];

            for (int i = 0; i < count; ++i)
            {
				Items[i] = new Top20Item(_node["data"][i]);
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
