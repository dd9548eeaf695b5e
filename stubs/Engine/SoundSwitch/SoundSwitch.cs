// Stand-in for the SoundSwitch plug-in's namespace: the client imports it and uses nothing from it.
namespace SoundSwitch
{
    // A namespace reaches the client's compilation only when the assembly holds a type in it.
    internal static class NamespaceAnchor
    {
    }
}
