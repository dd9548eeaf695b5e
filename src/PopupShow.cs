/*
 * Asks the shared PopupController to show the popup of the type set on this component.
 */
using UnityEngine;

public class PopupShow : MonoBehaviour {

    public PopupType type;

	public void Show()
    {
        PopupController.instance.ShowPopup(type);
    }

}
