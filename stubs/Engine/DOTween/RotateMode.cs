// Stand-in for DOTween's RotateMode: Fast turns each axis the shortest way.
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast
    }
}
