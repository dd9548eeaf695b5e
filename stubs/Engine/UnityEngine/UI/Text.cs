// Stand-in for Unity UI's Text: holds the string it shows.
namespace UnityEngine.UI
{
    public class Text : MaskableGraphic
    {
        public virtual string text { get; set; } = "";

        public int fontSize { get; set; } = 14;

        public override string Describe() => $"\"{text}\"";
    }
}
