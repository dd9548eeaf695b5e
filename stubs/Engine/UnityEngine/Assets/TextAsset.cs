// Stand-in for Unity's TextAsset: the text of a Resources file.
namespace UnityEngine
{
    public class TextAsset : Object
    {
        public TextAsset()
        {
        }

        public TextAsset(string text)
        {
            this.text = text;
        }

        public string text { get; internal set; } = "";

        public byte[] bytes => System.Text.Encoding.UTF8.GetBytes(text);

        public override string ToString() => text;
    }
}
