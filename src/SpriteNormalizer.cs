/*
 * Shows a sprite or texture in img, sized against boundingBox. A single ratio r, taken from box
 * size over sprite pixel size, is chosen by typeOfNormalize. It is then applied either as the
 * image's rect size or as a uniform localScale on currentBox.
 */
using UnityEngine;
using UnityEngine.UI;
public class SpriteNormalizer : MonoBehaviour
{
    public enum TypeOfNormalize
    {
        width, height, inscribe, fill
    }
    public enum TypeOfScale
    {
        rect, scale
    }

    public TypeOfNormalize typeOfNormalize = TypeOfNormalize.width;
    public TypeOfScale typeOfScale = TypeOfScale.rect;
    public Image img;
    public RectTransform boundingBox;
    public RectTransform currentBox;
    public Sprite CurrentSprite { get { return img.sprite; } }

    public void Normalize(Texture2D texture)
    {
        // The sprite covers the whole texture and has a centered pivot.
        var sprite = Sprite.Create(texture, new Rect(0.0f, 0.0f, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        Normalize(sprite);

    }
    public void Normalize(Sprite sprite)
    {
        img.sprite = sprite;

        var w = sprite.rect.width;
        var h = sprite.rect.height;
        // sizeDelta equals the box size only when the box's anchors meet at one point.
        var bw = boundingBox.sizeDelta.x;
        var bh = boundingBox.sizeDelta.y;
        var wr = bw / w;
        var hr = bh / h;
        // Every listed mode replaces this minimum, so it is kept only in the default branch.
        var r = wr < hr ? wr : hr;
        switch (typeOfNormalize)
        {
            case TypeOfNormalize.height:
                r = hr;
                break;
            case TypeOfNormalize.width:
                r = wr;
                break;
            case TypeOfNormalize.inscribe:
                // For a 200x100 sprite in a 100x100 box, wr is 0.5 and hr is 1. Inscribe gives r
                // 0.5, a 100x50 image that fits inside the box, while fill gives r 1, a 200x100
                // image that covers it.
                r = Mathf.Min(wr, hr);
                break;
            case TypeOfNormalize.fill:
                r = Mathf.Max(wr, hr);
                break;
            default:
                break;
        }
        switch (typeOfScale)
        {
            case TypeOfScale.rect:
                img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, w * r);
                img.rectTransform.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, h * r);
                break;
            case TypeOfScale.scale:
                img.SetNativeSize();
                // After SetNativeSize, r2 is the target width w*r divided by the native width, and
                // the scale goes to currentBox, not to img.
                var r2 = w * r / img.rectTransform.sizeDelta.x;
                currentBox.localScale = new Vector3(r2, r2, 1);
                break;
            default:
                break;
        }
    }
}
