/// <summary>
/// Rating league by its server name, lowest first.
/// </summary>
public enum JLeague
{
    newbie = 0,
    bronze = 1,
    silver = 2,
    gold = 3,
    Китобой = 4,
    master = 5
}
