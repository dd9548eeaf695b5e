/// <summary>
/// Holds shared constants: a player count of four, float values named for animation frames, and
/// scale factors for cards on the table.
/// </summary>
public class GameConstants
{
    public const int PlayersCount = 4;

    public const float AnimationFrame1 = 0.040f;
    public const float AnimationFrame085 = 0.034f;
    public const float AnimationFrame0825 = 0.033f;

    public const float CardsOnTableScale = 0.547f;
    public const float CardsOnTableScale2 = 0.53125f;
    public const float CardsOnTableScale05 = 0.5f;
    public const float CardsOnTableScale052 = 0.52f;
}
