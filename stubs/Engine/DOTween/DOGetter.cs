// Stand-in for DOTween's DOGetter: reads the value a generic tween animates.
namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
}
