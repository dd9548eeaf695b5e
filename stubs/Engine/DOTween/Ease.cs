// Stand-in for DOTween's Ease: the easing functions the client and the defaults use.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        OutQuad,
        InOutCubic,
        InOutBack
    }
}
