// Stand-in for Unity's AudioClip: a named sound of a length, with no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        public float length { get; internal set; } = 1f;

        internal static AudioClip Blank(string name) => new AudioClip { name = name };
    }
}
