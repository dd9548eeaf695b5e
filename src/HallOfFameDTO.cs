/// <summary>
/// Строка в результате запроса на список зала удачи
/// </summary>
public struct HallOfFameItem
{
	public string Uid;
	public string ScreenName;				// ник
	public JLeague League;					// лига
	public int Division;					// дивизион
	public float Points;					// очки
	public float PointsChange;				// изменение очков после последней игры
	public int Medals;						// количество медалек
	public string Country;					// страна
	public int DivisionPosition;			// позиция в дивизионе
	public int LeaguePlayed;				// кол-во игр в лиге
	public PromoInfo PromoDTO;

	/// <summary>
	/// PromoInfo is built from the same row node, so promo fields are read from each row.
	/// </summary>
	public HallOfFameItem(SimpleJSON.JSONNode node)
	{
		Uid = node ["uid"].Value;
		ScreenName = node["screen_name"].Value;
		// Throws on an unknown or missing league name.
		League = (JLeague)System.Enum.Parse(typeof(JLeague), node["league"].Value);
		Division = node["division"].AsInt;
		Points = node["points"].AsFloat;
		PointsChange = node["points_change"].AsFloat;
		Medals = node["medals"].AsInt;
		Country = node["country"].Value;
		DivisionPosition = node["division_position"].AsInt;
		LeaguePlayed = node["league_played"].AsInt;
		PromoDTO = new PromoInfo (node);
	}
}

/// <summary>
/// Ответ сервера по запросу на список зала удачи
/// </summary>
public struct HallOfFameDTO
{
	private SimpleJSON.JSONNode _node;						// оригинальный ответ
	
	/// <summary>
	/// Текущая лига
	/// </summary>
	public JLeague League;
	/// <summary>
	/// Текущий дивизион в лиге
	/// </summary>
	public int Division;
	/// <summary>
	/// Список игроков
	/// </summary>
	public System.Collections.Generic.List<HallOfFameItem> Items;

	/// <summary>
	/// Rows keep the server order until the sort at the end.
	/// </summary>
	public HallOfFameDTO (string value)
	{
		// парсим результат
		_node = SimpleJSON.JSONNode.Parse(value);

		// заполняем основные данные о лиге и дивизионе
		League = (JLeague)System.Enum.Parse(typeof(JLeague), _node["league"].Value);
		Division = _node["division"].AsInt;

		Items = new System.Collections.Generic.List<HallOfFameItem> ();
		if (_node ["hall"] != null) 
		{
			int count = _node ["hall"].Count;
			for (int i = 0; i < count; ++i) 
			{
				Items.Add (new HallOfFameItem (_node ["hall"] [i]));
			}
		}

		// Sorts ascending by DivisionPosition; rows with equal positions may come out in any
		// order, since List.Sort is not stable.
		Items.Sort (new HallItemsComparer ());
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

/// <summary>
/// Cрав-р ячеек зала удачи для сортировки по рейтингу
/// </summary>
public class HallItemsComparer : System.Collections.Generic.IComparer<HallOfFameItem>
{
	/// <summary>
	/// Compares only DivisionPosition, smallest first. Points are never used.
	/// </summary>
	public int Compare(HallOfFameItem i1, HallOfFameItem i2)
	{
		if (i1.DivisionPosition > i2.DivisionPosition)
			return 1;
		else if (i1.DivisionPosition < i2.DivisionPosition)
			return -1;
		else
			return 0;
	}
}
