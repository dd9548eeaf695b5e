/*
 * Shows one room row. SetInfo displays the name, the bid divided by four, a localized description
 * chosen by the passcode and short-game flags, and the player avatars. Join opens a passcode popup
 * for private rooms. Otherwise it asks the server to join, and when the reply has no error it
 * hands the room to RoomView and moves the menu to the waiting screen.
 */
using I2.Loc;
using UnityEngine;
using TMPro;

public class RoomJoinItem : MonoBehaviour
{
    public RoomView RoomView;
    public MenuAnimator MenuAnimator;
    public TextMeshProUGUI NameLabel;
    public TextMeshProUGUI BidLabel;
    public TextMeshProUGUI Description;
    public UserItemAvatarView[] Players;

    private RoomInfo _roomInfo;
    private bool _isBusy;

    public void SetInfo(RoomInfo roomInfo)
    {
        _roomInfo = roomInfo;
        NameLabel.text = roomInfo.Name;
        // Integer division drops the remainder: bid 100 shows 25, bid 6 shows 1. Join passes the
        // same quotient to RoomView.
        BidLabel.text = (roomInfo.Bid/4).ToString();

        if (roomInfo.Passcode)
        {
            Description.text = LocalizationManager.GetTermTranslation(roomInfo.Short ? "Rooms/Join/PrivateShort" : "Rooms/Join/PrivateRegular");
        }
        else
        {
            Description.text = LocalizationManager.GetTermTranslation(roomInfo.Short ? "Rooms/Join/PublicShort" : "Rooms/Join/PublicRegular");
        }

        int cnt = Players.Length;
        for (int i = 0; i < cnt; i++)
        {
            // Avatar slots past the room's player count are shown as empty.
            if (i < roomInfo.Players.Count)
            {
                Players[i].SetState(roomInfo.Players[i]);
            }
            else
            {
                Players[i].SetEmptyState();
            }
        }
    }

    public void Join()
    {
        // Private rooms leave joining to the popup, so the busy flag below is not used on that
        // path.
        if (_roomInfo.Passcode)
        {
            PopupJoinRoomArgs args = new PopupJoinRoomArgs();
            args.RoomInfo = _roomInfo;

            PopupController.instance.ShowPopup(PopupType.JoinRoom, args);
            return;
        }

        if (_isBusy)
        {
            return;
        }

        _isBusy = true;
        Singleton<Managers>.Instance.HttpWrapper.JoinRoom(_roomInfo.RoomId, null, (bool success, RoomJoinDTO joinInfo) =>
        {
            // Cleared before the checks, so a failed or rejected join lets the button be pressed
            // again.
            _isBusy = false;
            if (!success)
            {
                Debug.Log("JoinRoom by room id response: unsuccess");
                return;
            }
            Debug.Log("JoinRoom by room id response: " + joinInfo.ToString(string.Empty));
            // A reply that succeeds but carries an Error leaves the list screen in place.
            if (joinInfo.Error == null)
            {
                RoomView.SetJoinDTO(_roomInfo.Name, null, _roomInfo.Bid/4, joinInfo);
                MenuAnimator.RoomsListToRoomsWaiting();
            }
        });
    }
}
