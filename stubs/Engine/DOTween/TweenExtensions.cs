// Stand-in for DOTween's TweenExtensions: controlling a tween that exists (play, kill, is it playing).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static bool IsPlaying(this Tween t)
        {
            return t.Active && t.Playing;
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }

        public static T Play<T>(this T t) where T : Tween
        {
            if (t.Active && !t.IsComplete)
            {
                t.Playing = true;
            }
            return t;
        }
    }
}
