// Stand-in for Unity UI's Graphic: colour and raycast target of something drawn on a canvas.
using UnityEngine.EventSystems;

namespace UnityEngine.UI
{
    /// <summary>
    /// CrossFadeAlpha sets color's alpha instantly and ignores duration; Unity instead fades the
    /// canvas renderer over time.
    /// </summary>
    public abstract class Graphic : UIBehaviour
    {
        private Color _color = Color.white;

        public virtual Color color
        {
            get { return _color; }
            set { _color = value; }
        }

        public virtual bool raycastTarget { get; set; } = true;

        public RectTransform rectTransform => transform as RectTransform ?? gameObject.AddComponent<RectTransform>();

        public virtual Material material { get; set; }

        public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale)
        {
            Color c = _color;
            c.a = alpha;
            _color = c;
        }

        public virtual void SetAllDirty()
        {
        }

        public virtual void SetNativeSize()
        {
        }

        internal string ColorText() => _color == Color.white ? "" : $" color({_color.r:0.##},{_color.g:0.##},{_color.b:0.##},{_color.a:0.##})";
    }
}
