// Stand-in for Unity's PointerEventData: pointer position and movement of a UI event.
namespace UnityEngine.EventSystems
{
    public class PointerEventData : BaseEventData
    {
        public Vector2 position { get; set; }

        public Vector2 delta { get; set; }
    }
}
