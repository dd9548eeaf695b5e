/// <summary>
/// Holds one medal read from a JSON node and offers a set difference over medal arrays by Codename.
/// </summary>
public struct UsersMedal 
{
	public string Codename;
	public string Name;
	public int MedalSize;
	public bool Notify;
	public int Visible;

	public UsersMedal(SimpleJSON.JSONNode node)
	{
		Codename = node ["codename"].Value;
		Name = node ["name"].Value;
		MedalSize = node ["medal_size"].AsInt;
		Notify = node ["notify"].AsBool;
		Visible = node ["visible"].AsInt;
	}

	/// <summary>
	/// Keeps list1 order and duplicates, so {a,b,c} minus {b} gives {a,c}.
	/// </summary>
	public static System.Collections.Generic.List<UsersMedal> Subtract (UsersMedal[] list1, UsersMedal[] list2)
	{
		System.Collections.Generic.List<UsersMedal> result = new System.Collections.Generic.List<UsersMedal>();

		foreach (UsersMedal m1 in list1) 
		{
			bool found = false;

			foreach (UsersMedal m2 in list2) 
			{
				if (m1.Codename.Equals (m2.Codename)) 
				{
					found = true;
					break;
				}
			}

			if (!found) 
			{
				result.Add (m1);
			}
		}

		return result;
	}
}
