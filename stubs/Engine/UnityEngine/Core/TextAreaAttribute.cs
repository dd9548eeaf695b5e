// Stand-in for Unity's TextAreaAttribute: an inspector hint, nothing more.
namespace UnityEngine
{
    public sealed class TextAreaAttribute : PropertyAttribute
    {
        public TextAreaAttribute()
        {
        }

        public TextAreaAttribute(int minLines, int maxLines)
        {
        }
    }
}
