/*
 * Copies promotion and deflation counters from a JSON node; UsersInfo passes its top-level node,
 * so these keys sit beside the user fields.
 */
using System.Collections.Generic;
using SimpleJSON;

public struct PromoInfo
{
	public bool PromoGame;

	public int PromoTotal;

	public int PromoWin;

	public int PromoLoose;

	public List<int> PromoHistory;

	public bool DeflationGame;

	public int DeflationTotal;

	public int DeflationLoose;

	public PromoInfo(JSONNode node)
	{
		this.PromoGame = node["promo_game"].AsBool;
		this.PromoTotal = node["promo_total"].AsInt;
		this.PromoWin = node["promo_win"].AsInt;
		this.PromoLoose = node["promo_loose"].AsInt;
		// A new list is made on each parse and filled with each promo_history element as an int,
		// in order.
		this.PromoHistory = new List<int>();
		for (int i = 0; i < node["promo_history"].Count; i++)
		{
			this.PromoHistory.Add(node["promo_history"][i].AsInt);
		}
		this.DeflationGame = node["deflation_game"].AsBool;
		this.DeflationTotal = node["deflation_total"].AsInt;
		this.DeflationLoose = node["deflation_loose"].AsInt;
	}
}
