/*
 * Toggles the update rate between zero and the value typed into updateRateInput, through the
 * ChangeMaxUpdateRate component.
 */
using UnityEngine;
using UnityEngine.UI;

public class ToggleSecondBlurLayer : MonoBehaviour {
    public ChangeMaxUpdateRate changer;
    public InputField updateRateInput;

    void Start() {

    }

    void Update() {

    }

    public void Toggle() {

        // Approximately avoids an exact float comparison with zero.
        if (Mathf.Approximately(changer.GetUpdateRate(), 0f)) {
            changer.SetUpdateRate(updateRateInput.text);
        }
        else {
            changer.SetUpdateRate(0);
        }
    }
}
