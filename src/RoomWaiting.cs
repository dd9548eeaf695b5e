/*
 * Drives the waiting view of a room. Enabling it subscribes to the game and user channels for the
 * stored game id and listens for subscription confirmations. A confirmation on the game channel
 * resets the user slots and attaches the update and start handlers. Each game update then fills
 * the slots from the user list. The buttons send room requests keyed by the room id that was
 * stored at join time.
 */
using System.Collections.Generic;
using UnityEngine;

public class RoomWaiting : MonoBehaviour
{
    public WaitingItem[] UserItemViews;

    private void OnEnable()
    {
        // Channels are keyed by GameId from Preferences, while the room buttons below use RoomId.
        string id = Singleton<Managers>.Instance.Preferences.GameId;
        MenuWebInterface.SubscribeGameChannel(id);
        MenuWebInterface.SubscribeUserChannel(id);
        MenuWebInterface.ConfirmSubscriptionReceivedEvent += OnConfirmSubscriptionReceived;
    }

    private void OnDisable()
    {
        // Removing a handler that was never attached has no effect, so all three are removed
        // whether or not a confirmation arrived.
        MenuWebInterface.ConfirmSubscriptionReceivedEvent -= OnConfirmSubscriptionReceived;
        MenuWebInterface.UpdateGameReceivedEvent -= OnUpdateGameReceived;
        MenuWebInterface.GameStartReceivedEvent -= OnGameStartReceived;
    }

    private void OnConfirmSubscriptionReceived(string channel, string gameId)
    {
        // A repeated game channel confirmation replaces the handlers instead of adding them again.
        if (channel.Equals("GameChannel"))
        {
            for (int i = 0; i < UserItemViews.Length; i++)
            {
                UserItemViews[i].SetInitState();
            }
            MenuWebInterface.UpdateGameReceivedEvent -= OnUpdateGameReceived;
            MenuWebInterface.GameStartReceivedEvent -= OnGameStartReceived;
            MenuWebInterface.UpdateGameReceivedEvent += OnUpdateGameReceived;
            MenuWebInterface.GameStartReceivedEvent += OnGameStartReceived;
        }
    }

    private void OnUpdateGameReceived(UpdateGameDTO updateGame)
    {
        Debug.Log("OnUpdateGameReceived. count: " + updateGame.UserList.Count);
        Debug.Log("Prepare OnUpdateGameReceived: " + Time.time);
        UpdateUserList(updateGame.UserList);
    }

    private void OnGameStartReceived()
    {
        Debug.Log("Prepare OnGameStartReceived");
    }

    private void UpdateUserList(List<UserItem> userItems)
    {
        // Slots fill in list order, and slots past the list end are emptied. With four views and
        // two users, views 0 and 1 are filled and views 2 and 3 are emptied. Users beyond the
        // number of views are not shown.
        for (int i = 0; i < UserItemViews.Length; i++)
        {
            if (i < userItems.Count)
            {
                UserItemViews[i].SetFullState(userItems[i]);
            }
            else
            {
                UserItemViews[i].SetEmptyState();
            }
        }
    }

    public void UpdateGame()
    {
        string id = Singleton<Managers>.Instance.Preferences.GameId;
        MenuWebInterface.UpdateGame(id);
    }
    
    public void DropRoom()
    {
        // RoomId is the value that RoomListItemView stores after a join, and StartRoom, ViewRoom
        // and LeaveRoom read it the same way.
        string id = Singleton<Managers>.Instance.Preferences.RoomId;
        Singleton<Managers>.Instance.HttpWrapper.DropRoom(id, ((success, response) =>
        {
            Debug.Log("DropRoom. response: " + response);
        }));
    }
    
    public void StartRoom()
    {
        string id = Singleton<Managers>.Instance.Preferences.RoomId;
        Singleton<Managers>.Instance.HttpWrapper.StartRoom(id, ((success, response) =>
        {
            Debug.Log("StartRoom. response: " + response);
        }));
    }
    
    public void ViewRoom()
    {
        string id = Singleton<Managers>.Instance.Preferences.RoomId;
        Singleton<Managers>.Instance.HttpWrapper.RoomView(id, ((success, response) =>
        {
            Debug.Log("ViewRoom. response: " + response);
        }));
    }
    
    public void LeaveRoom()
    {
        string id = Singleton<Managers>.Instance.Preferences.RoomId;
        Singleton<Managers>.Instance.HttpWrapper.LeaveRoom(id, ((success, response) =>
        {
            Debug.Log("LeaveRoom. response: " + response);
        }));
    }
}
