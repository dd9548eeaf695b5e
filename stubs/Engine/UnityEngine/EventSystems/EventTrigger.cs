// Stand-in for Unity's EventTrigger: a component that routes UI events; entries are wired in the editor, so it holds nothing.
namespace UnityEngine.EventSystems
{
    public class EventTrigger : MonoBehaviour
    {
    }
}
