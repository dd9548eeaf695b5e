// Stand-in for DOTween's TweenCallback: a callback without arguments.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
