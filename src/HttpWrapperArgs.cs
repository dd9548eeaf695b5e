/// <summary>
/// Manager arguments that carry one host string, set by the constructor.
/// </summary>
public class HttpWrapperArgs : ManagerArgs
{
    public string Host;

    public HttpWrapperArgs(string host)
    {
        Host = host;
    }
}
