// Stand-in for the UnityEngine.Networking namespace: the scripts import it and use nothing from it.
namespace UnityEngine.Networking
{
    internal static class NetworkingNamespace
    {
    }
}
