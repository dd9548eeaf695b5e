/// <summary>
/// How a booster's effect is limited.
/// </summary>
public enum LimitType
{
    none = 0,
    size = 1,
    time = 2
}
