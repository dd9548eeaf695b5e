// Stand-in for BestHTTP's HTTPMethods: the verbs the client sends.
namespace BestHTTP
{
    public enum HTTPMethods
    {
        Get,
        Post,
        Put
    }
}
