// Stand-in for Unity's Sprite: a named region of a texture.
namespace UnityEngine
{
    public sealed class Sprite : Object
    {
        private Texture2D _texture;
        private Rect _rect;
        private Vector2 _pivot;

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
        {
            return new Sprite { _texture = texture, _rect = rect, _pivot = pivot, name = texture != null ? texture.name : "" };
        }

        /// <summary>A blank sprite standing in for art that is not shipped.</summary>
        internal static Sprite Blank(string name)
        {
            Texture2D texture = new Texture2D(64, 64) { name = name };
            return new Sprite { _texture = texture, _rect = new Rect(0f, 0f, 64f, 64f), _pivot = new Vector2(0.5f, 0.5f), name = name };
        }

        public Texture2D texture => _texture;

        public Rect rect => _rect;

        public Rect textureRect => _rect;

        public Vector2 pivot => _pivot;
    }
}
