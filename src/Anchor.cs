/// <summary>
/// Seat of a player around the table, clockwise from the local player at the bottom.
/// </summary>
public enum Anchor
{
    Bot = 0,
    Left = 1,
    Top = 2,
    Right = 3
}
