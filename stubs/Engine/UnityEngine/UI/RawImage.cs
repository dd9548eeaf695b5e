// Stand-in for Unity UI's RawImage: holds the texture it shows.
namespace UnityEngine.UI
{
    public class RawImage : MaskableGraphic
    {
        public Texture texture { get; set; }

        public Rect uvRect { get; set; } = new Rect(0f, 0f, 1f, 1f);

        public override string Describe() => texture != null ? $"texture {texture.name} {texture.width}x{texture.height}" : null;
    }
}
