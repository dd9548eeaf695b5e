/// <summary>
/// Parses a JSON string into currency figures. The amount is always read, while diff, seconds,
/// refill and max stay 0 unless their keys are present. The parsed node is kept so both ToString
/// overloads can echo it, or return "null" for a default struct.
/// </summary>
public struct CurrencyDTO
{
	private SimpleJSON.JSONNode _node;

	public int Amount;
	public int Diff;
	public float Seconds;
	public int Refill;
	public int Max;

	public CurrencyDTO(string value)
	{
		_node = SimpleJSON.JSONNode.Parse(value);

		Amount = _node["amount"].AsInt;
		Diff = 0;
		Seconds = 0;
		Refill = 0;
		Max = 0;

		if (_node ["diff"] != null) 
		{
			Diff = _node ["diff"].AsInt;
		}

		if (_node ["seconds"] != null) 
		{
			Seconds = _node ["seconds"].AsFloat;
		}

		if (_node ["refill"] != null) 
		{
			Refill = _node ["refill"].AsInt;
		}

		if (_node ["max"] != null) 
		{
			Max = _node ["max"].AsInt;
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
