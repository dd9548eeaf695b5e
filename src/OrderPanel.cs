/*
 * Runs a Unity panel where the player picks an order value by button. Show plays a sound, sets the
 * animator "state" to 2 and marks each button as greyed out, selectable or blocked from the
 * allowed values. Order forwards the value to JokerGame and then hides the panel by setting
 * "state" back to 0.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class OrderPanel : MonoBehaviour
{
    public TextMeshProUGUI MainLabel;
    /// <summary>
    /// Buttons, Digits and StopCircles are indexed in parallel, so Digits and StopCircles need at
    /// least as many entries as Buttons.
    /// </summary>
    public Button[] Buttons;
    public TextMeshProUGUI[] Digits;
    public GameObject[] StopCircles;
    public Color EnabledDigit;
    public Color DisabledDigit;
    public Animator Animator;	

	void Start () {
		
	}
	
	public void Show(int lengthDestribution, int[] ordersAvailable, string screenName)
    {
        Singleton<Managers>.Instance.Audio.PlaySound("order panel open", -1f, 0f);
        Animator.SetInteger("state", 2);
        int wrongOrder = -1;
        for (int i = 0; i < Buttons.Length; i++)
        {
            // The bound is inclusive: with lengthDestribution 3, buttons 0 to 3 are checked
            // against ordersAvailable and the rest are greyed out.
            if (i > lengthDestribution)
            {
                Buttons[i].enabled = true;
                Buttons[i].interactable = false;
                Digits[i].color = DisabledDigit;
                StopCircles[i].SetActive(false);
            }
            else
            {
                bool isContain = false;
                for (int j = 0; j < ordersAvailable.Length; j++)
                {
                    if (ordersAvailable[j] == i)
                    {
                        Buttons[i].enabled = true;
                        Buttons[i].interactable = true;
                        Digits[i].color = EnabledDigit;
                        StopCircles[i].SetActive(false);
                        isContain = true;
                    }
                }
                // Only the last in-range index missing from ordersAvailable is kept, and any
                // earlier missing index keeps its previous state.
                if (!isContain)
                {
                    wrongOrder = i;
                }
            }
        }
        if (wrongOrder<0)
            MainLabel.text = string.Format(LocalizationManager.GetTermTranslation("GamePlay/Elements/OrderPanel/GoOrder"), screenName);
        else
        {
            Buttons[wrongOrder].interactable = true;
            Buttons[wrongOrder].enabled = false;
            Digits[wrongOrder].color = EnabledDigit;
            StopCircles[wrongOrder].SetActive(true);
            // An excluded index of 0 appears as "-" in the label.
            MainLabel.text = string.Format(LocalizationManager.GetTermTranslation("GamePlay/Elements/OrderPanel/GoOrderExcept"), screenName,wrongOrder==0?"-":wrongOrder.ToString());
        }
    }

	public void Hide()
    {
        Animator.SetInteger("state", 0);
    }

    public void Order(int value)
    {
        JokerGame.Instance.SendOrder(value);
        Hide();
    }
}
