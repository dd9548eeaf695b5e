// Stand-in for Unity's Renderer: a component that would draw, with materials and an enabled switch; `show` names the textures it would draw.
using System;
using System.Linq;

namespace UnityEngine
{
    public class Renderer : Component
    {
        private Material[] _materials = { new Material { name = "Default-Material" } };

        [NonSerialized]
        private bool _ownMaterials;

        public bool enabled { get; set; } = true;

        /// <summary>This renderer's own first material: the first read makes the shared ones its own copies, as Unity does.</summary>
        public Material material
        {
            get { return materials.Length > 0 ? _materials[0] : null; }
            set { materials = new[] { value }; }
        }

        public Material sharedMaterial
        {
            get { return _materials.Length > 0 ? _materials[0] : null; }
            set { _materials = new[] { value }; }
        }

        public Material[] materials
        {
            get
            {
                if (!_ownMaterials)
                {
                    _materials = _materials.Select(m => m != null ? new Material(m) : null).ToArray();
                    _ownMaterials = true;
                }
                return _materials;
            }
            set
            {
                _materials = value ?? new Material[0];
                _ownMaterials = true;
            }
        }

        public override string Describe()
        {
            string[] textures = _materials.Where(m => m != null && m.mainTexture != null).Select(m => m.mainTexture.name).ToArray();
            return textures.Length > 0 ? "texture " + string.Join(", ", textures) : null;
        }
    }
}
