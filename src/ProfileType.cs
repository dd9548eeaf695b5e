/// <summary>
/// Paid group of a user by its server name; a higher group opens more.
/// </summary>
public enum ProfileType
{
    normal = 0,
    premium = 1,
    vip = 2
}
