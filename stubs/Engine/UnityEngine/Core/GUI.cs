// Stand-in for Unity's immediate-mode GUI: nothing is drawn; each label an OnGUI call draws is kept for `show` to print.
using System.Collections.Generic;

namespace UnityEngine
{
    public class GUI
    {
        private static readonly Dictionary<Behaviour, List<string>> _labels = new Dictionary<Behaviour, List<string>>();
        private static Behaviour _drawing;

        public static void Label(Rect position, string text)
        {
            if (_drawing == null)
            {
                return;
            }
            if (!_labels.TryGetValue(_drawing, out List<string> drawn))
            {
                _labels[_drawing] = drawn = new List<string>();
            }
            drawn.Add(text);
        }

        /// <summary>Calls OnGUI on every started, enabled behaviour, keeping what each one draws this frame.</summary>
        internal static void Draw()
        {
            _labels.Clear();
            Lifecycle.RunUpdates("OnGUI", b => _drawing = b);
            _drawing = null;
        }

        /// <summary>The labels the behaviour drew in the last frame, or null.</summary>
        internal static string LabelsOf(Behaviour b)
        {
            return _labels.TryGetValue(b, out List<string> drawn) ? "label \"" + string.Join("\", \"", drawn) + "\"" : null;
        }
    }
}
