/*
 * Shows exactly one of two graphics: on when isOn is true, off otherwise.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSpriteSwap : MonoBehaviour {
    public Graphic on;
    public Graphic off;

    public void Toggle(bool isOn) {
        on.enabled = isOn;
        off.enabled = !isOn;
    }
}
