/*
 * Lists joinable rooms for the open tab and shows the chip balance. On enable it fetches both; the
 * room list is cached, so SwitchTab rebuilds the rows without a new request. A room gets a
 * RoomJoinItem row under RoomListRoot only when its game type matches the tab and its master is
 * among its players.
 */
using I2.Loc;
using UnityEngine;
using TMPro;

public class RoomJoin : MonoBehaviour
{
    public TabSwitcher ClassicTab;
    public TabSwitcher YardTab;
    public TabSwitcher NegativeTab;
    	
    public GameObject RoomPrefab;
    public Transform RoomListRoot;

    public TextMeshProUGUI ChipsBalance;

    private RoomListDTO _roomList;
    private string _uid;
    /// <summary>
    /// Stops overlapping room list requests; it is cleared as soon as the reply arrives, whether or
    /// not it succeeded.
    /// </summary>
    private bool _isBusy;

    private void OnEnable()
    {
        _uid = Singleton<Managers>.Instance.Preferences.UserProfile.Uid;
        UpdateList();
        UpdateBalance();
    }

    public void UpdateBalance()
    {
        Singleton<Managers>.Instance.HttpWrapper.GetChips((bool success, CurrencyDTO chips) =>
        {
            if (success)
            {
                ChipsBalance.text = chips.Amount.ToString();
            }
            else
            {
                // A failed balance request retries after 5 seconds until one succeeds; cancelling
                // first keeps at most one retry pending.
                CancelInvoke("UpdateBalance");
                Invoke("UpdateBalance", 5.0f);
            }
        });
    }

    public void UpdateList()
    {
        if (_isBusy)
        {
            return;
        }

        _isBusy = true;
        Singleton<Managers>.Instance.HttpWrapper.GetRoomList((bool success, RoomListDTO roomList) =>
        {
            // Cleared before the success check, so a failed request does not block later
            // refreshes.
            _isBusy = false;
            if (!success)
            {
                return;
            }
            // On failure the cached list and the shown rows stay as they were.
            Debug.Log("Room List Received: " + roomList.ToString(string.Empty));

            _roomList = roomList;

            CleanRoomList();
            // Later checks override earlier ones: an open Negative tab gives 3 even if Yard also
            // reports open, and with neither open the type is 1.
            int tab = 1;
            if (YardTab.IsOpen)
            {
                tab = 2;
            }
            if (NegativeTab.IsOpen)
            {
                tab = 3;
            }

            int cnt = roomList.Rooms.Count;

            for (int i = 0; i < cnt; i++)
            {
                if (roomList.Rooms[i].GameType == tab)
                {
                    // Убираем комнаты
                    string master = roomList.Rooms[i].Master; // Только в том случае, когда мастер находится в комнате 
                    bool masterInRoom = false;
                    // Any player whose Uid equals Master sets the flag, and the loop keeps
                    // scanning after a match.
                    foreach(var v in roomList.Rooms[i].Players)
                    {
                        if (v.Uid.Equals(master))
                        {
                            masterInRoom = true;
                        }
                    }

                    if (masterInRoom)
                    {
                        if (roomList.Rooms[i].Players.Count > 0)
                        {
                            GameObject item = Instantiate(RoomPrefab);
                            item.SetActive(true);
                            // Assigning transform.parent keeps the world transform, so the scale
                            // is set back to one after reparenting.
                            item.transform.parent = RoomListRoot;
                            item.transform.localScale = Vector3.one;
                            item.GetComponent<RoomJoinItem>().SetInfo(roomList.Rooms[i]);
                        }
                    }


                }
            }
        }
        );
    }

    /// <summary>
    /// Applies the same tab and master filter as UpdateList to the cached list; before the first
    /// successful fetch it only clears the rows.
    /// </summary>
    public void SwitchTab()
    {
        CleanRoomList();
        if (_roomList == null)
        {
            return;
        }
        int tab = 1;
        if (YardTab.IsOpen)
        {
            tab = 2;
        }
        if (NegativeTab.IsOpen)
        {
            tab = 3;
        }

        int cnt = _roomList.Rooms.Count;

        for (int i = 0; i < cnt; i++)
        {
            if (_roomList.Rooms[i].GameType == tab)
            {
                // Убираем комнаты 
                string master = _roomList.Rooms[i].Master; // Только в том случае, когда мастер находится в комнате 
                bool masterInRoom = false;
                foreach (var v in _roomList.Rooms[i].Players)
                {
                    if (v.Uid.Equals(master))
                    {
                        masterInRoom = true;
                    }
                }

                if (masterInRoom)
                {
                    if (_roomList.Rooms[i].Players.Count > 0)
                    {
                        GameObject item = Instantiate(RoomPrefab);
                        item.SetActive(true);
                        item.transform.parent = RoomListRoot;
                        item.transform.localScale = Vector3.one;
                        item.GetComponent<RoomJoinItem>().SetInfo(_roomList.Rooms[i]);
                    }
                }

                
            }
        }
    }

    private void CleanRoomList()
    {
        // The count is read once and child 0 is destroyed each pass. DestroyImmediate removes the
        // child at once, so the next item moves to index 0.
        int cnt = RoomListRoot.childCount;
        for (int i = 0; i < cnt; i++)
        {
            DestroyImmediate(RoomListRoot.GetChild(0).gameObject);
        }
    }

}
