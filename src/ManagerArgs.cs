/// <summary>
/// Base argument type passed to each manager's Init.
/// </summary>
public class ManagerArgs {
}
