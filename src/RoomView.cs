/*
 * Runs the waiting room after creating or joining a room. SetJoinDTO must run before the object is
 * enabled, because OnEnable draws the labels and subscribes to the channels of _joinDTO's game.
 * After the game channel is confirmed it listens for game updates, game start and room events, and
 * requests the state. Updates fill the player slots and ready marks, and the master starts the
 * room when everyone is ready. A missing master or a failed room check triggers an emergency exit.
 * Any start signal launches gameplay once after half a second.
 */
using UnityEngine;
using TMPro;

public class RoomView : MonoBehaviour
{
    public MenuAnimator MenuAnimator;
    public LoadingScreenLogic LoadingScreenWithoutLoading;

    public TextMeshProUGUI NameLabel;
    public TextMeshProUGUI BidLabel;
    public TextMeshProUGUI PasswordLabel;
    public GameObject DropButton;
    public GameObject LeaveButton;
    public GameObject ReadyButton;
    public GameObject BlockUI;

    private RoomJoinDTO _joinDTO;
    private string _uid;
    /// <summary>
    /// True when the current user's uid equals the room master; it decides between the Drop and
    /// Leave buttons and between drop and leave in EmergencyExit.
    /// </summary>
    private bool _isMasterView;

    private string _roomname;
    private string _passcode;
    private int _bid;

    public RoomViewItem[] RoomViewItems;

    /// <summary>
    /// Set only to true in this class, so after one launch any later launch on this instance
    /// returns at once.
    /// </summary>
    private bool _lounched;

    public void SetJoinDTO(string roomname, string passcode, int bid, RoomJoinDTO joinDTO)
    {
        _uid = Singleton<Managers>.Instance.Preferences.UserProfile.Uid;
        _isMasterView = _uid.Equals(joinDTO.Master);
        _joinDTO = joinDTO;

        _roomname = roomname;
        _passcode = passcode;
        _bid = bid;

        // A null or empty passcode (a public room) is replaced by a localized label; _passcode is
        // only used for PasswordLabel.
        if (string.IsNullOrEmpty(_passcode))
        {
            _passcode = I2.Loc.LocalizationManager.GetTermTranslation("Rooms/View/PublicGame");
        }

        Debug.Log("SetJoinDTO. _uid: " + _uid + ", _isMasterView: " + _isMasterView + ", _roomname:" + _roomname + ", _bid" + _bid + ", joinDTO: \n" + joinDTO.ToString());
    }

    public void Drop()
    {
        // Cancels a StartRoom queued by UpdateUserList, so a dropped room is not also started.
        CancelInvoke("StartRoom");
        Singleton<Managers>.Instance.HttpWrapper.DropRoom(_joinDTO.RoomId, (bool success, string response) =>
        {
            Debug.Log("DropRoom. response: " + response);
            if (success)
            {
                // Channels are left and the menu moves only when the server confirms; on failure
                // the view stays as it is.
                Unsubscribe();
                MenuAnimator.RoomsWaitingToLeft();
            }
        });
    }

    public void Leave()
    {
        Singleton<Managers>.Instance.HttpWrapper.LeaveRoom(_joinDTO.RoomId, (bool success, string response) =>
        {
            Debug.Log("LeaveRoom. response: " + response);
            if (success)
            {
                Unsubscribe();
                MenuAnimator.RoomsWaitingToLeft();
            }
        });
    }

    public void Ready()
    {
        Singleton<Managers>.Instance.HttpWrapper.RoomReady(_joinDTO.RoomId, (bool success, string response) =>
        {
            Debug.Log("ReadyRoom. response: " + response);
        });
    }

    public void CheckRoom()
    {
        Singleton<Managers>.Instance.HttpWrapper.RoomView(_joinDTO.RoomId, (bool success, string response) =>
        {
            Debug.Log("RoomView. success: " + success);
            Debug.Log("RoomView. response: " + response);
            // Any failed room view request is treated as the room being gone.
            if (!success)
            {
                EmergencyExit();
            }
        });
    }

    private void EmergencyExit()
    {
        // Leaves the channels and the screen without waiting; the drop or leave replies are
        // ignored.
        Unsubscribe();
        if (_isMasterView)
        {
            Singleton<Managers>.Instance.HttpWrapper.DropRoom(_joinDTO.RoomId, (bool successDrop, string responseDrop) =>
            {
            });
        }
        else
        {
            Singleton<Managers>.Instance.HttpWrapper.LeaveRoom(_joinDTO.RoomId, (bool successLeave, string responseLeave) =>
            {
            });
        }

        MenuAnimator.RoomsWaitingToLeft();
    }

    public void StartRoom()
    {
        Debug.Log("StartRoom. TRY");
        Singleton<Managers>.Instance.HttpWrapper.StartRoom(_joinDTO.RoomId, (bool success, string response) =>
        {
            Debug.Log("StartRoom. response: " + response);
        });
    }

    private void OnEnable()
    {
        // Labels are drawn before subscribing, so they show the values from the last SetJoinDTO.
        UpdateScreen();
        Subscribe();
    }

    private void Subscribe()
    {
        MenuWebInterface.SubscribeGameChannel(_joinDTO.GameId);
        MenuWebInterface.SubscribeUserChannel(_joinDTO.GameId);
        // Update, start and room-event handlers are attached only after the game channel
        // confirmation arrives.
        MenuWebInterface.ConfirmSubscriptionReceivedEvent += OnConfirmSubscriptionReceived;
    }

    private void Unsubscribe()
    {
        MenuWebInterface.UnsubscribeGameChannel(_joinDTO.GameId);
        MenuWebInterface.UnsubscribeUserChannel(_joinDTO.GameId);
        MenuWebInterface.ConfirmSubscriptionReceivedEvent -= OnConfirmSubscriptionReceived;
        MenuWebInterface.UpdateGameReceivedEvent -= OnUpdateGameReceived;
        MenuWebInterface.GameStartReceivedEvent -= OnGameStartReceived;
        MenuWebInterface.RoomEventReceivedEvent -= OnRoomEventReceived;
    }

    /// <summary>
    /// Detaches the handlers but does not leave the channels; Unsubscribe does that.
    /// </summary>
    private void OnDestroy()
    {
        MenuWebInterface.ConfirmSubscriptionReceivedEvent -= OnConfirmSubscriptionReceived;
        MenuWebInterface.UpdateGameReceivedEvent -= OnUpdateGameReceived;
        MenuWebInterface.GameStartReceivedEvent -= OnGameStartReceived;
        MenuWebInterface.RoomEventReceivedEvent -= OnRoomEventReceived;
    }

    private void UpdateScreen()
    {
        BlockUI.SetActive(false);
        NameLabel.text = "«" + _roomname + "»";
        BidLabel.text = _bid.ToString();
        PasswordLabel.text = _passcode;

        if (_isMasterView)
        {
            DropButton.SetActive(true);
            LeaveButton.SetActive(false);
            ReadyButton.SetActive(true);
        }
        else
        {
            DropButton.SetActive(false);
            LeaveButton.SetActive(true);
            ReadyButton.SetActive(true);
        }
    }

    /// <summary>
    /// Fills slots in list order. The confirm map gives each uid's ready flag, and a uid missing
    /// from it counts as not ready. readyCount counts only users that fit in the slots.
    /// </summary>
    private void UpdateUserList(System.Collections.Generic.List<UserItem> userItems, System.Collections.Generic.Dictionary<string, bool> confirm)
    {
        bool isMasterInRoom = false;
        int readyCount = 0;
        int cnt = RoomViewItems.Length;
        for (int i = 0; i < cnt; i++)
        {
            if (i < userItems.Count)
            {
                string uid = userItems[i].Uid;
                bool isMaster = _joinDTO.Master.Equals(uid);
                if (isMaster)
                {
                    isMasterInRoom = true;
                }
                bool isReady = false;
                if (confirm.ContainsKey(uid))
                {
                    isReady = confirm[uid];
                }
                if (isReady)
                {
                    readyCount++;
                }
                RoomViewItems[i].SetState(_isMasterView, isMaster, userItems[i], _joinDTO.RoomId);
                RoomViewItems[i].SetReady(isReady);

                // The Ready button reappears only through UpdateScreen, which runs on enable.
                if (_uid.Equals(uid) && isReady)
                {
                    ReadyButton.SetActive(false);
                }
            }
            else
            {
                RoomViewItems[i].SetEmptyState();
            }
        }

        // Only the master's view starts the room, and only when readyCount equals
        // GameConstants.PlayersCount; BlockUI covers the screen during the half-second delay.
        if (_isMasterView && readyCount == GameConstants.PlayersCount)
        {
            BlockUI.SetActive(true);
            Invoke("StartRoom", 0.5f);
        }

        // An empty user list also counts as the master being gone and triggers the exit.
        if (!isMasterInRoom)
        {
            EmergencyExit();
        }
    }

    private void OnConfirmSubscriptionReceived(string channel, string gameId)
    {
        if (channel.Equals("GameChannel"))
        {
            MenuWebInterface.UpdateGameReceivedEvent += OnUpdateGameReceived;
            MenuWebInterface.GameStartReceivedEvent += OnGameStartReceived;
            MenuWebInterface.RoomEventReceivedEvent += OnRoomEventReceived;
            // Requests the current state right away so the slots fill without waiting for a room
            // event.
            MenuWebInterface.UpdateGame(gameId);
        }
    }


    private void OnRoomEventReceived(RoomEventDTO roomEvent)
    {
        Debug.Log("Prepare OnRoomEventReceived " + roomEvent.Type );

        JDebug.Log("roomEvent: " + roomEvent.Type);

        // Joins, ready changes and unknown types refresh the state. A disconnect refreshes and
        // also checks that the room still exists. A kick exits only when it names this user, and
        // room_leave does nothing.
        switch (roomEvent.Type)
        {
            case "room_join":
                MenuWebInterface.UpdateGame(_joinDTO.GameId);
                break;
            case "room_kick":
                Debug.Log("roomEvent.Player: " + roomEvent.Player + ", uid: " + _uid);
                if (roomEvent.Player.Equals(_uid))
                {
                    EmergencyExit();
                }
                else
                {
                    MenuWebInterface.UpdateGame(_joinDTO.GameId);
                }
                break;
            case "room_leave":
                break;
            case "user_disconnected":
                MenuWebInterface.UpdateGame(_joinDTO.GameId);
                CheckRoom();
                break;
            case "ready":
                MenuWebInterface.UpdateGame(_joinDTO.GameId);
                break;
            case "room_start":
                BlockUI.SetActive(true);
                Invoke("LounchGamePlayWithoutLoading", 0.5f);
                break;
            default:
                MenuWebInterface.UpdateGame(_joinDTO.GameId);
                break;
        }
    }
    private void OnUpdateGameReceived(UpdateGameDTO updateGameDTO)
    {
        JDebug.Log("OnUpdateGameReceived " + updateGameDTO.ToString(string.Empty));
        UpdateUserList(updateGameDTO.UserList, updateGameDTO.Confirm);

        if (updateGameDTO.GameState > GameState.None)
        {
            BlockUI.SetActive(true);
            // A state past None means the game is running, so gameplay launches the same way as on
            // a start message.
            Invoke("LounchGamePlayWithoutLoading", 0.5f);
        }
    }

    private void OnGameStartReceived()
    {
        Debug.Log("Prepare OnGameStartReceived");
        BlockUI.SetActive(true);
        Invoke("LounchGamePlayWithoutLoading", 0.5f);
    }


    private void LounchGamePlayWithoutLoading()
    {
        // Several start signals can each queue a launch; cancelling drops the ones still pending.
        CancelInvoke("LounchGamePlayWithoutLoading");
        if (_lounched)
        {
            return;
        }
        _lounched = true;
        // The game id goes into preferences before launching, the same preference
        // RatingGameWaiting reads on enable.
        Singleton<Managers>.Instance.Preferences.GameId = _joinDTO.GameId;
        LoadingScreenWithoutLoading.LounchLoading();
    }
}
