/*
 * Keeps a draggable panel moving only vertically: Drag shifts it by the pointer's y delta, and
 * Update then clamps its anchored y into range.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class ControlCenter : MonoBehaviour
{
    public RectTransform handle;
    RectTransform rt;

    void Start()
    {
        rt = GetComponent<RectTransform>();
    }

    void Update()
    {

        // Update is skipped while the handle has no height yet. For example, with a panel height
        // of 400 and a handle height of 50, y is clamped between -150 and 199.
        if (Mathf.Approximately(handle.rect.height, 0)) return;

        rt.anchoredPosition = new Vector2(
            rt.anchoredPosition.x,
            Mathf.Clamp(rt.anchoredPosition.y,
                -rt.rect.height / 2f + handle.rect.height,
                rt.rect.height / 2f - 1)
        );
    }

    public void Drag(BaseEventData baseEventData)
    {
        // This cast fails unless the event comes from a pointer.
        var data = (PointerEventData)baseEventData;
        rt.position = new Vector2(rt.position.x, rt.position.y + data.delta.y);
    }
}
