/// <summary>
/// Way of signing in: ep is e-mail and password.
/// </summary>
public enum LoginType
{
    ep = 0
}
