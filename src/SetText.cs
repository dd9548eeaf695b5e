/*
 * Writes a float into the Text on the same object using the format string, so 3.14159 with "0.0"
 * shows as 3.1.
 */
using UnityEngine;
using UnityEngine.UI;

public class SetText : MonoBehaviour {
    private Text text;
    public string format = "0.0";

    void Awake() {
        text = GetComponent<Text>();
    }

    public void Set(float value) {
        text.text = value.ToString(format);
    }
}
