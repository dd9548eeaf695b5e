// Stand-in for Unity UI's Image: holds the sprite, fill and colour it shows.
namespace UnityEngine.UI
{
    /// <summary>
    /// overrideSprite here aliases sprite; Unity keeps it separate and shows it instead of sprite
    /// while it is set.
    /// </summary>
    public class Image : MaskableGraphic
    {
        public enum Type
        {
            Simple = 0,
            Sliced = 1,
            Tiled = 2,
            Filled = 3,
        }

        public Sprite sprite { get; set; }

        public Sprite overrideSprite
        {
            get { return sprite; }
            set { sprite = value; }
        }

        public Type type { get; set; }

        public float fillAmount { get; set; } = 1f;

        public bool preserveAspect { get; set; }

        public override void SetNativeSize()
        {
            if (sprite != null && transform is RectTransform rt)
            {
                rt.sizeDelta = new Vector2(sprite.rect.width, sprite.rect.height);
            }
        }

        public override string Describe()
        {
            string fill = fillAmount < 1f ? $" fill {fillAmount:0.##}" : "";
            return sprite != null || fill.Length > 0 ? $"sprite {(sprite != null ? sprite.name : "none")}{fill}{ColorText()}" : null;
        }
    }
}
