// Stand-in for Unity's RenderTexture: a render target of a size; nothing is drawn into it.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth)
        {
            _width = width;
            _height = height;
        }

        public static RenderTexture active { get; set; }
    }
}
