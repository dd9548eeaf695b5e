/// <summary>
/// What a sign-up or sign-in sends.
/// </summary>
public class LoginParams
{
    public LoginType type;
    public string email;
    public string password;
    public string screen_name;
    public string country;
    public byte[] avatar;
}
