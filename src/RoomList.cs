/*
 * Fills a test list of rooms from the backend and creates new rooms. UpdateRoomList fetches the
 * rooms, empties the container and instantiates one RoomItemPrefab copy per room, passing each its
 * RoomInfo through RoomListItemView.SetInfo. PrepareRoom creates a room from the input fields and,
 * on success, subscribes to that room's channels and requests a game update through
 * MenuWebInterface.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class RoomList : MonoBehaviour
{
    public TMP_InputField TypeInput;
    public TMP_InputField NameInput;
    public TMP_InputField BidInput;
    public Toggle ShortToggle;

    public GameObject RoomItemPrefab;
    public Transform RoomListTransform;
    
    public void UpdateRoomList()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetRoomList((success, roomList) =>
        {
            // The callback does not check success and reads roomList directly.
            Debug.Log("Room List Received: " + roomList.ToString(string.Empty));
            CleanRoomList();
            for (int i = 0; i < roomList.Rooms.Count; i++)
            {
                GameObject go = Instantiate(RoomItemPrefab);
                go.SetActive(true);
                // Assigning transform.parent keeps the world scale, so the next line resets the
                // local scale to one under the container.
                go.transform.parent = RoomListTransform;
                go.transform.localScale = Vector3.one;
                 
                RoomListItemView tv = go.GetComponent<RoomListItemView>();
                tv.SetInfo(roomList.Rooms[i]);
            }
        });
    }

    private void CleanRoomList()
    {
        int childCount = RoomListTransform.childCount;
        for (int i = 0; i < childCount; ++i)
        {
            // DestroyImmediate detaches the child at once, so index 0 is the next child on each
            // pass. With three children, three passes remove all of them. The count is captured
            // before the loop because childCount shrinks as children go.
            DestroyImmediate(RoomListTransform.GetChild(0).gameObject);
        }
    }

    public void PrepareRoom()
    {
        // int.Parse throws on empty or non-numeric text, so the type and bid fields must both hold
        // integers.
        int gametype = int.Parse(TypeInput.text);
        string name = NameInput.text;
        int bid = int.Parse(BidInput.text);
        bool isShort = ShortToggle.isOn;
        string password = "1234567890"; 

        Singleton<Managers>.Instance.HttpWrapper.PrepareRoom(gametype, name, bid, isShort, password, (success, room) =>
        {
            if (!success)
            {
                return;
            }
            Debug.Log("PrepareRoom response: " + room.ToString(string.Empty));

            // Both channels and the update are keyed by RoomId from the reply and run only after a
            // successful prepare.
            MenuWebInterface.SubscribeGameChannel(room.RoomId);
            MenuWebInterface.SubscribeUserChannel(room.RoomId);
            MenuWebInterface.UpdateGame(room.RoomId);
        });
    }
}
