/// <summary>
/// Carries the client version and the delete-preferences switch from GameSettings into
/// UserPreferenceManager.Init.
/// </summary>
public class UserPreferenceManagerArgs : ManagerArgs
{
    public int CurrentVersion;
    public bool DeletePreferences;

    public UserPreferenceManagerArgs(int currentVersion, bool deletePreferences)
    {
        CurrentVersion = currentVersion;
        DeletePreferences = deletePreferences;
    }
}
