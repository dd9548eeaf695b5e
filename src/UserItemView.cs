/*
 * Shows or hides one user entry with name and league text; the avatar image is not set here.
 */
using I2.Loc;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class UserItemView : MonoBehaviour 
{
    public GameObject Container;
    public RawImage AvatarImage;
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI LeagueText;

    public void Hide()
    {
        // Comparing this to null catches a destroyed component through Unity's overloaded
        // equality, so late calls on a destroyed view return quietly.
        if (this == null)
            return;
        if (Container == null)
            return;
        Container.SetActive(false);
    }

    public void SetUserItem(UserItem item)
    {
        if (this == null)
            return;
        if (Container == null)
            return;
        Container.SetActive(true);
        NameText.text = item.ScreenName;
        LeagueText.text = string.Format("{0} {1}", item.League, item.Division);
    }
}
