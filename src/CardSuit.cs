/// <summary>
/// Card suit by its server name; I is "no suit", J is the joker's suit and, as a trump, no trump.
/// </summary>
public enum CardSuit
{
    I = 0,
    J = 1,
    H = 2,
    D = 3,
    S = 4,
    C = 5
}
