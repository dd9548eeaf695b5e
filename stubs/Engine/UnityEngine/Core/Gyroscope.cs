// Stand-in for Unity's Gyroscope: a switch with no sensor behind it.
namespace UnityEngine
{
    public class Gyroscope
    {
        public bool enabled { get; set; }
    }
}
