/*
 * Editor context-menu tool that walks its own transform and every descendant. It switches UI
 * raycast targets off for passive graphics and on for interactive ones. Each menu action is
 * one-shot: DestroyImmediate removes the component right after the walk.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;
using TMPro;

public class DisableRaycastTarget : MonoBehaviour
{
  

    [ContextMenu("Disable Raycast Target")]
    void Disable()
    {
        this.DisableRecursive(this.transform);
        DestroyImmediate(this);
    }

    private void DisableRecursive(Transform parent)
    {
        var button = parent.GetComponent<Button>();
        var trigger = parent.GetComponent<EventTrigger>();
        var scroll = parent.GetComponent<ScrollRect>();
        var image = parent.GetComponent<Image>();

        // An Image stays raycastable only when the same object also has a Button, EventTrigger or
        // ScrollRect; otherwise it stops blocking raycasts.
        if (image != null)
        {
            if (button == null && trigger == null && scroll == null)
            {
                image.raycastTarget = false;
            }
            else
            {
                image.raycastTarget = true;                
            }
        }
        // A button's target graphic may be an Image on a different object, so it is forced on here
        // whatever that object's own components are.
        if (button != null && button.targetGraphic != null)
        {
            button.targetGraphic.raycastTarget = true;
        }

        // TextMeshPro text on every visited object is made non-raycastable.
        var text = parent.GetComponent<TextMeshProUGUI>();
        if (text != null)
        {
            text.raycastTarget = false;
        }
        var childCount = parent.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var child = parent.GetChild(i);
            this.DisableRecursive(child);
        }
    }


    [ContextMenu("Enable Raycast Target")]
    void Enable()
    {
        this.EnableRecursive(this.transform);
        DestroyImmediate(this);
    }

    /// <summary>
    /// Unlike the disable pass, only objects with a Button are changed; every other object keeps
    /// its current raycast setting.
    /// </summary>
    private void EnableRecursive(Transform parent)
    {
        var button = parent.GetComponent<Button>();
        if (button != null)
        {
            if (button.targetGraphic != null)
            {
                button.targetGraphic.raycastTarget = true;
            }

            var image = parent.GetComponent<Image>();
            if(image != null)
            {
                image.raycastTarget = true;
            }
        }

        var childCount = parent.childCount;
        for (int i = 0; i < childCount; i++)
        {
            var child = parent.GetChild(i);
            this.EnableRecursive(child);
        }
    }
}
