// Stand-in for TextMesh Pro's TMP_Text: holds the text it shows and estimates its width; nothing is drawn.
using UnityEngine.UI;

namespace TMPro
{
    /// <summary>
    /// preferredWidth is 18 per character of the longest line, unlike TextMesh Pro, which measures
    /// font glyphs.
    /// </summary>
    public abstract class TMP_Text : MaskableGraphic
    {
        private const float CharacterWidth = 18f;

        private string _text = string.Empty;

        public string text
        {
            get { return _text; }
            set { _text = value ?? string.Empty; }
        }

        public float preferredWidth
        {
            get
            {
                int longest = 0;
                foreach (string line in _text.Split('\n'))
                {
                    if (line.Length > longest)
                    {
                        longest = line.Length;
                    }
                }
                return longest * CharacterWidth;
            }
        }

        public override string Describe()
        {
            return "\"" + _text + "\"";
        }
    }
}
