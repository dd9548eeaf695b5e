/*
 * Holds an integer that is shown in a text label and toggles a scroll list of choices. SetValue
 * updates the label and closes the list, and Start applies InitValue the same way.
 */
using UnityEngine;
using TMPro;

public class IntDropDown : MonoBehaviour
{
    public GameObject ScrollList;

    public int InitValue = 100;

    public TextMeshProUGUI ValueLabel;

    private int _value;

    public int Value
    {
        get
        {
            return _value;
        }
        set
        {
            // Every set rewrites the label, so ValueLabel must be assigned before Start runs.
            _value = value;
            ValueLabel.text = _value.ToString();
        }
    }

    private void Start()
    {
        SetValue(InitValue);
    }

    public void SetValue(int newValue)
    {
        Value = newValue;
        HideScroll();
    }

    public void ShowScroll()
    {
        ScrollList.SetActive(true);
    }

    public void HideScroll()
    {
        ScrollList.SetActive(false);
    }
}
