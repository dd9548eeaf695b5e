/*
 * Popup for joining a listed room with a password: Init stores the room from PopupJoinRoomArgs,
 * and Join sends the request, then on success with no error passes the result to RoomView, moves
 * the menu to the waiting screen and closes.
 */
using TMPro;
using UnityEngine;

public class PopupJoinRoomArgs : PopupArgs
{
    public RoomInfo RoomInfo;
}

public class PopupJoinRoom : Popup
{
    public RoomView RoomView;
    public MenuAnimator MenuAnimator;

    public TMP_InputField PasswordInput;

    RoomInfo _roomInfo;

    private bool _isBusy;

    protected override void Init(PopupArgs info)
    {
        base.Init(info);
        _roomInfo = ((PopupJoinRoomArgs)info).RoomInfo;
        _isBusy = false;
    }

    public void Join()
    {
        // The busy flag drops repeated taps until the response arrives; Init also clears it for
        // each new showing.
        if (_isBusy)
            return;
        _isBusy = true;
        Singleton<Managers>.Instance.HttpWrapper.JoinRoom(_roomInfo.RoomId, PasswordInput.text, (success, joinInfo)=>
        {
            _isBusy = false;
            if (!success)
            {
                Debug.Log("JoinRoom by room id response: unsuccess");
                return;
            }
            Debug.Log("JoinRoom by room id response: " + joinInfo.ToString(string.Empty));

            if (joinInfo.Error == null)
            {
                RoomView.SetJoinDTO(_roomInfo.Name, PasswordInput.text, _roomInfo.Bid / 4, joinInfo);
                MenuAnimator.RoomsListToRoomsWaiting();
                Hide();
            }
        });
    }
}
