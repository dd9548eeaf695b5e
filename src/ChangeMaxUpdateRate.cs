/*
 * Lets UI controls read and write the maxUpdateRate field of the TranslucentImageSource on the
 * same object, which is looked up once in Awake.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChangeMaxUpdateRate : MonoBehaviour {

    TranslucentImageSource source;

    void Awake() {
        source = GetComponent<TranslucentImageSource>();
    }

    public void SetUpdateRate(string value) {
        // When the text does not parse, TryParse writes 0 into the field.
        float.TryParse(value, out source.maxUpdateRate);
    }

    public void SetUpdateRate(float value) {
        source.maxUpdateRate = value;
    }

    public float GetUpdateRate() {
        return source.maxUpdateRate;
    }

    void Update() {

    }
}
