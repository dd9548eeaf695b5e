// Stand-in for DOTween's VectorOptions: a plug-in options type that only names a tween's kind.
namespace DG.Tweening.Plugins.Options
{
    public struct VectorOptions
    {
    }
}
