/*
 * Copies a game's id, rule type, phase, short flag and privacy level from a JSON node; the integer
 * "type" is cast straight to GameRules.
 */
using SimpleJSON;

public struct GameInfo
{
	public string GameId;

	public GameRules GameRules;

	public int Phase;

	public bool Short;

	public int Privacy;

	public GameInfo(JSONNode node)
	{
		this.GameId = node["id"].Value;
		this.GameRules = (GameRules)node["type"].AsInt;
		this.Phase = node["phase"].AsInt;
		this.Short = node["short"].AsBool;
		this.Privacy = node["privacy"].AsInt;
	}
}
