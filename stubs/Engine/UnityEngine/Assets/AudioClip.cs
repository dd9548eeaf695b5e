// Stand-in for Unity's AudioClip: a named sound of a length, with no samples.
namespace UnityEngine
{
    public sealed class AudioClip : Object
    {
        /// <summary>Seconds; a blank clip lasts a minute, so music tracks do not end at once.</summary>
        public float length { get; internal set; } = 60f;

        internal static AudioClip Blank(string name) => new AudioClip { name = name };
    }
}
