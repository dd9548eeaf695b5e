/*
 * Shows the distribution length and, when an ordered count is given, the absolute difference with
 * a label text that depends on which value is larger. SetDefaultState hides all four texts.
 */
using TMPro;
using UnityEngine;

public class DistributionPanel: MonoBehaviour
{
    public TextMeshProUGUI DistributionLengthLabel;
    public TextMeshProUGUI DistributionLengthValue;
    public TextMeshProUGUI DifferenceLabel;
    public TextMeshProUGUI DifferenceValue;

    public void SetDistributionLenght(int distributionLength, int ordered)
    {
        DistributionLengthLabel.gameObject.SetActive(true);
        DistributionLengthValue.gameObject.SetActive(true);

        // A negative ordered means no count is given, so only the length is shown.
        if (ordered >= 0)
        {
            DifferenceLabel.gameObject.SetActive(true);
            DifferenceValue.gameObject.SetActive(true);

            DistributionLengthValue.text = distributionLength.ToString();
            // For example, length 5 with ordered 3 shows 2 with the first label. Length 3 with
            // ordered 5 also shows 2, but with the second label, and equal values pick the second.
            DifferenceValue.text = Mathf.Abs(distributionLength - ordered).ToString();
            DifferenceLabel.text = distributionLength > ordered ? "пихается:" : "отнимается:";
        }
        else
        {
            DistributionLengthValue.text = distributionLength.ToString();
            DifferenceLabel.gameObject.SetActive(false);
            DifferenceValue.gameObject.SetActive(false);
        }
        
    }

    public void SetDefaultState()
    {
        DistributionLengthLabel.gameObject.SetActive(false);
        DistributionLengthValue.gameObject.SetActive(false);
        DifferenceLabel.gameObject.SetActive(false);
        DifferenceValue.gameObject.SetActive(false);
    }
}
