/// <summary>
/// What a played joker does; NoRule is a card that is not a joker.
/// </summary>
public enum JokerOption
{
    NoRule = 0,
    Play = 1,
    PutUnder = 2,
    Take = 3,
    TakeMax = 4
}
