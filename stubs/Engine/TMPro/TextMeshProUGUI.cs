// Stand-in for TextMesh Pro's TextMeshProUGUI: a UI text that holds what it shows.
namespace TMPro
{
    public class TextMeshProUGUI : TMP_Text
    {
    }
}
