// Stand-in for Unity's Projector: keeps its material and projection settings.
namespace UnityEngine
{
    public sealed class Projector : Behaviour
    {
        public Material material { get; set; }

        public float aspectRatio { get; set; } = 1f;

        public float orthographicSize { get; set; } = 10f;
    }
}
