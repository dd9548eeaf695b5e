// Stand-in for Unity's RectTransformUtility: converts a screen point into a RectTransform's local space.
namespace UnityEngine
{
    public static class RectTransformUtility
    {
        public static bool ScreenPointToLocalPointInRectangle(RectTransform rect, Vector2 screenPoint, Camera cam, out Vector2 localPoint)
        {
            Vector3 world = cam != null ? cam.ScreenToWorldPoint(screenPoint) : (Vector3)screenPoint;
            localPoint = rect.InverseTransformPoint(world);
            return true;
        }
    }
}
