// Stand-in seam for typed input: a component that text can be typed into (the player's `type` command).
namespace UnityEngine
{
    public interface ITypeTarget
    {
        void Type(string text);
    }
}
