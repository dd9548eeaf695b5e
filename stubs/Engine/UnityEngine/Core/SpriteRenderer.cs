// Stand-in for Unity's SpriteRenderer: holds the sprite and colour it would draw.
namespace UnityEngine
{
    public sealed class SpriteRenderer : Renderer
    {
        public Sprite sprite { get; set; }

        public Color color { get; set; } = Color.white;

        public override string Describe() => sprite != null ? "sprite " + sprite.name : null;
    }
}
