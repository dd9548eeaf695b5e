// Stand-in for DOTween's QuaternionOptions: a plug-in options type that only names a tween's kind.
namespace DG.Tweening.Plugins.Options
{
    public struct QuaternionOptions
    {
    }
}
