using UnityEngine;
using UnityEngine.UI;

public static partial class Program
{
    /// <summary>
    /// The developer tools beside the menu: the debug button bar, the API test panel, the debug
    /// rooms and the online mark.
    /// </summary>
    private static void BuildDebugTools(GameObject canvas)
    {
        var apiTest = Add<ApiTestHttp>(canvas, "ApiTestHttp");
        apiTest.Screen = apiTest.gameObject;
        apiTest.Rooms = BuildDebugRooms(canvas);
        Add<Button>(apiTest.gameObject, "Close").onClick.AddListener(() => apiTest.SetActive(false));
        apiTest.gameObject.SetActive(false);

        var debugMode = Add<DebugModeControl>(canvas, "DebugMode");
        debugMode.Container = Node("Container", debugMode.gameObject);
        Add<Button>(debugMode.Container, "ApiTest").onClick.AddListener(() => apiTest.SetActive(true));

        Node("MarkOnline").AddComponent<MarkOnline>();
    }

    /// <summary>
    /// The Rooms panel: RoomList with its row template, and RoomWaiting, which a joined row opens.
    /// </summary>
    private static GameObject BuildDebugRooms(GameObject canvas)
    {
        var rooms = Panel(canvas, "Rooms", false).gameObject;
        var waiting = Add<RoomWaiting>(rooms, "RoomWaiting");
        waiting.UserItemViews = Seats<WaitingItem>(waiting.gameObject, "Seat");
        waiting.gameObject.SetActive(false);

        var list = Add<RoomList>(rooms, "RoomList");
        list.RoomListTransform = Rect(list.gameObject, "List");
        var row = Add<RoomListItemView>(list.gameObject, "RoomItem");
        row.RoomView = waiting.gameObject;
        row.gameObject.SetActive(false);
        list.RoomItemPrefab = row.gameObject;
        return rooms;
    }
}
