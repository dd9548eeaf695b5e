// Stand-in for Unity's Texture: an image asset with a size and no pixels on a GPU.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int _width;
        internal int _height;

        public int width => _width;

        public int height => _height;
    }
}
