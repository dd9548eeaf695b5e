/*
 * Shows one medal icon and, when asked, opens the shared description popup for that medal at this
 * view's world position; Set must be called first, and if no popup was given ShowDescription does
 * nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class AchivmentView : MonoBehaviour
{
    public SpriteDictionary AchivmentsDict;
    public Image Achivment;

    private UsersMedal _medal;
    private AchivmentDescription _description;

    public void Set(UsersMedal medal, AchivmentDescription description)
    {
        _medal = medal;
        _description = description;
        Achivment.sprite = AchivmentsDict.GetSprite(medal.Codename);
    }

    public void ShowDescription()
    {
        if (_description == null)
        {
            return;
        }
        _description.Show(_medal, transform.position);
    }
}
