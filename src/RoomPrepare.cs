/*
 * Creates a room from a form and joins it. On enable it shows the chip balance, retrying every 5
 * seconds while the request fails. Prepare reads the tab, name, bid, short-game toggle and
 * password, asks the server to prepare a room, then joins that room with the same password. A
 * successful join passes the details to RoomView and moves the menu to the waiting screen.
 */
using I2.Loc;
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class RoomPrepare : MonoBehaviour
{
    public TabSwitcher ClassicTab;
    public TabSwitcher YardTab;
    public TabSwitcher NegativeTab;

    public TMP_InputField RoomName;
    public TMP_InputField RoomPassword;
    public TextMeshProUGUI ChipsBalance;
    public IntDropDown Bid;
    public Toggle ShortGame;

    public MenuAnimator MenuAnimator;
    public RoomView RoomView;

    /// <summary>
    /// Held from the start of Prepare until the prepare request fails or the join reply arrives, so
    /// a second press in between is ignored.
    /// </summary>
    private bool _isBusy;

    private void OnEnable()
    {
        UpdateScreen();
    }

    public void UpdateScreen()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetChips((bool success, CurrencyDTO chips) =>
        {
            if (success)
            {
                ChipsBalance.text = chips.Amount.ToString();
            }
            else
            {
                CancelInvoke("UpdateScreen");
                Invoke("UpdateScreen", 5.0f);
            }
        });
    }

    public void Prepare()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;
        // Later checks override earlier ones, so Negative beats Yard and Yard beats Classic; 1 is
        // used when no tab is open.
        int type = 1;
        if (ClassicTab.IsOpen)
        {
            type = 1;
        }
        if (YardTab.IsOpen)
        {
            type = 2;
        }
        if (NegativeTab.IsOpen)
        {
            type = 3;
        }

        // The form values are captured now, so edits made while requests are in flight do not
        // change this room.
        string name = RoomName.text;
        int bid = Bid.Value;
        bool isShortGame = ShortGame.isOn;
        string password = RoomPassword.text;

        Debug.Log("isShortGame: " + isShortGame);

        Singleton<Managers>.Instance.HttpWrapper.PrepareRoom(type, name, bid, isShortGame, password, (bool prepareSuccess, RoomPrepareDTO room) =>
        {
            if (!prepareSuccess)
            {
                Debug.Log("PrepareRoom response error");
                _isBusy = false;
            }
            else
            {
                Debug.Log("PrepareRoom response: " + room.ToString(string.Empty));
                Singleton<Managers>.Instance.HttpWrapper.JoinRoom(room.RoomId, password, (bool joinSuccess, RoomJoinDTO join) =>
                {
                    if (joinSuccess)
                    {
                        RoomView.SetJoinDTO(name, password, bid, join);
                        MenuAnimator.RoomsCreateToRoomsWaiting();
                    }
                    // Cleared whether or not the join succeeded, so the form can be submitted
                    // again after a failed join.
                    _isBusy = false;
                });
            }
        });
    }
}
