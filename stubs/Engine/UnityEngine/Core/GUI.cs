// Stand-in for Unity's immediate-mode GUI: labels are not drawn.
namespace UnityEngine
{
    public class GUI
    {
        public static void Label(Rect position, string text)
        {
        }
    }
}
