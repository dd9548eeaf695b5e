/// <summary>
/// Kind of game by the server's privacy int.
/// </summary>
public enum GameType
{
    rating_game = 1,
    room_game = 2
}
