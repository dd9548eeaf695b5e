/// <summary>
/// One player's cell in a line of the score sheet.
/// </summary>
public struct ScorePoint
{
    public int Score;
    public int Ordered;
    public int Taken;
    public int JokerCount;
    public bool TakenSuccess;
    public bool HishtUsed;
    public bool Premium;
    public bool Debited;
    public bool Complete;
}
