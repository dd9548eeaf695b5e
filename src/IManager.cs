/// <summary>
/// A manager that Managers sets up once with its arguments.
/// </summary>
public interface IManager
{
    void Init(ManagerArgs args);
}
