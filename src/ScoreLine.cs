/// <summary>
/// Cтрока с данными об очках игроков за игру
/// </summary>
public struct ScoreLine
{
	public bool Empty;									// пустая ли строка
	public ScoreLineType Type;							// тип строки
	// key = user.Position([1;4]), value = points info
	public System.Collections.Generic.Dictionary<int, ScorePoint> ScorePoints;

	/// <summary>
	/// Fills one placeholder point per position 1 to PlayersCount, with all counts at 0,
	/// TakenSuccess true and the three flags false.
	/// </summary>
	public ScoreLine(bool empty, ScoreLineType type)
	{
		Empty = empty;
		Type = type;

		ScorePoints = new System.Collections.Generic.Dictionary<int, ScorePoint>();
		for (int i = 1; i <= GameConstants.PlayersCount; i++) 
		{
			ScorePoint point;

			// выставляем прочерки на игрока
			point = new ScorePoint ();
			point.Score = 0;
			point.Ordered = 0;
			point.Taken = 0;
            point.TakenSuccess = true;
            point.HishtUsed= 
						point.Premium= 
						point.Debited = false;

			ScorePoints.Add (i, point);
		}
	}

	/// <summary>
	/// Выставил заказы, теперь ждем
	/// </summary>
	public ScoreLine(bool empty, ScoreLineType type, System.Collections.Generic.Dictionary<int, int> orders)
	{
		Empty = empty;
		Type = type;
		ScorePoints = new System.Collections.Generic.Dictionary<int, ScorePoint>();
		for (int i = 1; i <= GameConstants.PlayersCount; i++) 
		{
            ScorePoint point;
            point = new ScorePoint ();
            point.Score = 0;
            // orders must hold every position from 1 to PlayersCount, or the indexer throws
            // KeyNotFoundException.
            point.Ordered = orders[i];
            point.Taken = 0;
            point.TakenSuccess = true;
            point.HishtUsed= 
						point.Premium= 
						point.Debited = false;

			ScorePoints.Add (i, point);
		}
	}

	public ScoreLine(SimpleJSON.JSONNode node)
	{
		Empty = false;
		Type = ScoreLineType.Normal;

		ScorePoints = new System.Collections.Generic.Dictionary<int, ScorePoint>();

		// Keys "17" and "18" each name a position that earned a premium; a position named by both
		// gets a JokerCount of 2.
		int premiumPos1 = node["17"].AsInt;
		int premiumPos2 = node["18"].AsInt;

		for (int i = 1; i <= GameConstants.PlayersCount; ++ i) 
		{
			ScorePoint point;

			point = new ScorePoint ();
			// The row packs three blocks of keys with fixed offsets 4 and 8: for i = 1, the score
			// is at "1", the order at "5" and the taken count at "9".
			point.Score = node [i.ToString ()].AsInt;
			point.Ordered = node [(i + 4).ToString ()].AsInt;
			point.Taken = node [(i + 8).ToString ()].AsInt;
			// Success means taking exactly the ordered count, so ordered 2 and taken 3 give false.
			point.TakenSuccess = point.Ordered == point.Taken;
            
            int premiumCount = 0;
            if (premiumPos1 == i)
                premiumCount++;
            if (premiumPos2 == i)
                premiumCount++;

            point.JokerCount=premiumCount;
			point.HishtUsed = 
				point.Premium = 
				point.Debited = false;

			ScorePoints.Add (i, point);
		}
	}
}
