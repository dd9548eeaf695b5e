/*
 * Chooses between the real and a placeholder create-room button. The real one shows only when a
 * user rating is known and its group is at least premium. Start subscribes to purchases, and
 * buying any of the three listed products turns on the real button without rechecking the rating.
 */
using UnityEngine;

public class RoomMenu : MonoBehaviour
{
    public GameObject ButtonPrepareRoom;
    public GameObject FakeButtonPrepareRoom;

    private void OnEnable()
    {

        if (Singleton<Managers>.Instance.Preferences.IsHaveUserRating)
        {

            if (Singleton<Managers>.Instance.Preferences.UserRating.Group >= ProfileType.premium)
            {
                ButtonPrepareRoom.SetActive(true);
                FakeButtonPrepareRoom.SetActive(false);
            }
            else
            {
                ButtonPrepareRoom.SetActive(false);
                FakeButtonPrepareRoom.SetActive(true);
            }
        }
        else
        {
            ButtonPrepareRoom.SetActive(false);
            FakeButtonPrepareRoom.SetActive(true);
        }
    }

    // Use this for initialization
    void Start () {
        // The subscription is made once in Start, while OnEnable re-evaluates the buttons on each
        // activation.
        Singleton<Managers>.Instance.InApp.SubscribeProductPurchasedEvent(ProductPurchased);
    }

    private void ProductPurchased(string productId)
    {
        if (productId.Equals("full_version") ||
            productId.Equals("premium_profile") ||
            productId.Equals("vip_profile"))
        {
            ButtonPrepareRoom.SetActive(true);
            FakeButtonPrepareRoom.SetActive(false);
        }
    }

}
