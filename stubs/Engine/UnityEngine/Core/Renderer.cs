// Stand-in for Unity's Renderer: a component that would draw, with materials and an enabled switch; `show` names the textures it would draw.
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = { new Material { name = "Default-Material" } };

        public bool enabled { get; set; } = true;

        public Material material
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { _materials = new[] { value }; }
        }

        public Material sharedMaterial
        {
            get { return material; }
            set { material = value; }
        }

        public Material[] materials
        {
            get { return _materials; }
            set { _materials = value ?? new Material[0]; }
        }

        public override string Describe()
        {
            string[] textures = _materials.Where(m => m != null && m.mainTexture != null).Select(m => m.mainTexture.name).ToArray();
            return textures.Length > 0 ? "texture " + string.Join(", ", textures) : null;
        }
    }
}
