/*
 * Represents one row of the room list. SetInfo keeps the RoomInfo and fills the labels, and the
 * join and view buttons then act on that stored room. A join whose reply has no Error writes the
 * room id to Preferences and opens RoomView. RoomWaiting later reads that id for its drop, start,
 * view and leave requests.
 */
using TMPro;
using UnityEngine;

public class RoomListItemView : MonoBehaviour
{
    public TextMeshProUGUI NameText;
    public TextMeshProUGUI BidText;
    public TextMeshProUGUI TypeText;
    public TextMeshProUGUI ShortText;
    public TextMeshProUGUI RoomIdText;
    public TextMeshProUGUI GameIdText;

    private RoomInfo _item;

    public GameObject RoomView;
    
    public void SetInfo(RoomInfo item)
    {
        _item = item;
        NameText.text = _item.Name;
        BidText.text = _item.Bid.ToString();
        TypeText.text = _item.GameType.ToString();
        ShortText.text = _item.Short.ToString();
        RoomIdText.text = _item.RoomId;
        GameIdText.text = _item.GameId;
    }

    public void JoinByRoomId()
    {
        // SetInfo must have run first, because the room id comes from _item.
        Singleton<Managers>.Instance.HttpWrapper.JoinRoom(_item.RoomId, "1234567890", ((success, response) =>
        {
            Debug.Log("JoinRoom by room id response: " + response.ToString(string.Empty));
            // Success is judged by the reply's Error being null, not by the success flag.
            if (response.Error == null)
            {
                Singleton<Managers>.Instance.Preferences.RoomId = _item.RoomId;
                RoomView.SetActive(true);
            }
        }));
    }

    public void ViewRoom()
    {
        Singleton<Managers>.Instance.HttpWrapper.RoomView(_item.RoomId, ((success, response) =>
        {
            Debug.Log("ViewRoom by room id response: " + response);
        }));
    }
}
