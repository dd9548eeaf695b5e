// Stand-in for BestHTTP's OnRequestFinishedDelegate: the callback of a finished or failed request (response null on failure).
namespace BestHTTP
{
    public delegate void OnRequestFinishedDelegate(HTTPRequest originalRequest, HTTPResponse response);
}
