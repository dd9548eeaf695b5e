/// <summary>
/// Rules of a game, as the server's game type int and the rooms' tabs number them.
/// </summary>
public enum GameRules
{
    Classic = 1,
    Yard = 2,
    Negative = 3
}
