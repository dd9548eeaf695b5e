// Stand-in for Unity's BaseEventData: the data passed to UI event handlers.
namespace UnityEngine.EventSystems
{
    public class BaseEventData
    {
    }
}
