// Stand-in for Unity's Material: holds its texture, offsets, colour and named textures.
using System.Collections.Generic;

namespace UnityEngine
{
    public class Material : Object
    {
        private readonly Dictionary<string, Texture> _textures = new Dictionary<string, Texture>();

        public Material(Material source)
        {
            name = source.name;
            mainTexture = source.mainTexture;
            mainTextureOffset = source.mainTextureOffset;
            mainTextureScale = source.mainTextureScale;
            color = source.color;
            _textures = new Dictionary<string, Texture>(source._textures);
        }

        internal Material()
        {
        }

        public Texture mainTexture { get; set; }

        public Vector2 mainTextureOffset { get; set; }

        public Vector2 mainTextureScale { get; set; } = Vector2.one;

        public Color color { get; set; } = Color.white;

        /// <summary>
        /// These names are kept apart from mainTexture, so "_MainTex" does not change it as in
        /// Unity.
        /// </summary>
        public void SetTexture(string name, Texture value) => _textures[name] = value;

        public Texture GetTexture(string name) => _textures.TryGetValue(name, out Texture t) ? t : null;
    }
}
