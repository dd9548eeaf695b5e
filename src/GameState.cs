/// <summary>
/// State of a game, in the order it goes through; 0 and below is "not started".
/// </summary>
public enum GameState
{
    None = 0,
    DistributionOnAce = 1,
    Distribution = 2,
    Order = 3,
    Hit = 4,
    Results = 5,
    GameDone = 6
}
