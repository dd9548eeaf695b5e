// Stand-in for Unity UI's MaskableGraphic: a Graphic that a mask may clip.
namespace UnityEngine.UI
{
    public abstract class MaskableGraphic : Graphic
    {
        public bool maskable { get; set; } = true;
    }
}
