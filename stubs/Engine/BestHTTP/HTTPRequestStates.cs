// Stand-in for BestHTTP's HTTPRequestStates: where a request is in its life; Finished means an HTTP answer came, whatever its status.
namespace BestHTTP
{
    public enum HTTPRequestStates
    {
        Initial,
        Processing,
        Finished,
        Error,
        Aborted,
        ConnectionTimedOut,
        TimedOut
    }
}
