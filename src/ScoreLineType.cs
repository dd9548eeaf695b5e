/// <summary>
/// How a line of the score sheet is shown.
/// </summary>
public enum ScoreLineType
{
    Normal = 0,
    NormalOrders = 1,
    SupportingScore = 2,
    TotalScore = 3,
    Hidden = 4
}
