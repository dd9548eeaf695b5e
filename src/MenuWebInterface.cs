/*
 * Turns JSON messages from the shared WebSocket wrapper into static C# events, and builds the
 * subscribe, unsubscribe and action messages sent back over it. OnReceivedMessage reads the
 * message type, logs everything except pings, and dispatches by type. Subscription confirmations
 * carry the channel and game id, update_game and room events are wrapped in DTOs, and gamestart
 * raises a bare event. Messages arrive only while a component is enabled, but the events are
 * static, so listeners subscribe without a reference to it. Outgoing messages carry the channel
 * identifier and the action data as JSON text inside string fields, and the confirmation handler
 * parses that text back.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class MenuWebInterface : MonoBehaviour
{
    /// <summary>
    /// Raised with the channel name and game id parsed from the identifier of a
    /// confirm_subscription message.
    /// </summary>
    public static Action<string, string> ConfirmSubscriptionReceivedEvent;
    public static Action<UpdateGameDTO> UpdateGameReceivedEvent;
    public static Action GameStartReceivedEvent;
    public static Action<RoomEventDTO> RoomEventReceivedEvent;

    private static Dictionary<string, int> wl;

    private void OnReceivedMessage(string msg)
    {
        var json = SimpleJSON.JSONNode.Parse(msg);

        // A type nested under "message" is read first; a top-level "type" overrides it when both
        // are present.
        string type = null;
        if (json["message"] != null && json["message"]["type"] != null)
        {
            type = json["message"]["type"].Value;
        }
        if (json["type"] != null)
        {
            type = json["type"].Value;
        }
        if (type == null)
        {
            JDebug.LogError("MenuWebInterface unknown message: \n" + json.ToString(string.Empty));
            return;
        }
        
        // Pings are only kept out of the log; they still reach the switch, which ignores them.
        if (!type.Equals("ping"))
        {
            JDebug.Log("OnReceivedMessage, time: " + Time.realtimeSinceStartup + "\n" + json.ToString(string.Empty));
        }
        
        switch (type)
        {
            case "confirm_subscription":
                RiseConfirmSubscriptionReceived(json["identifier"].Value);
                break;

            case "update_game":
                RiseUpdateGameReceived(json);
                break;

            case "gamestart":
                RiseGameStartReceived(json);
                break;

            // All six room types raise the same RoomEventReceivedEvent with the whole message.
            case "ready":
                RiseRoomEventReceived(json);
                break;

            case "room_join":
                RiseRoomEventReceived(json);
                break;

            case "room_kick":
                RiseRoomEventReceived(json);
                break;

            case "room_leave":
                RiseRoomEventReceived(json);
                break;

            case "user_disconnected":
                RiseRoomEventReceived(json);
                break;

            case "room_start":
                RiseRoomEventReceived(json);
                break;

            case "ping":
                break;

            default:
                break;
        }
    }

    public static void PrepareGame(string gameid)
    {
        var json = SimpleJSON.JSONNode.Parse("{}");
        json["command"] = "message";
        // The identifier is a JSON object written as text with gameid inserted as is; game 42
        // gives the text {"channel":"GameChannel","game":"42"}.
        json["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + gameid + "\"}";
        json["data"] = "{\"action\":\"prepare_game\"}";
        Singleton<Managers>.Instance.WsWrapper.Send(json.ToString());
    }

    public static void UpdateGame(string gameid)
    {
        var json = SimpleJSON.JSONNode.Parse("{}");
        json["command"] = "message";
        // Unlike PrepareGame, this action is sent on the user channel.
        json["identifier"] = "{\"channel\":\"UserChannel\",\"game\":\"" + gameid + "\"}";
        json["data"] = "{\"action\":\"update_game\"}";
        Singleton<Managers>.Instance.WsWrapper.Send(json.ToString());
    }

    public static void SubscribeGameChannel(string gameid)
    {
        var json = SimpleJSON.JSONNode.Parse("{}");
        // Subscribe and unsubscribe messages carry only the identifier, with no data field.
        json["command"] = "subscribe";
        json["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + gameid + "\"}";
        Singleton<Managers>.Instance.WsWrapper.Send(json.ToString());
    }

    public static void SubscribeUserChannel(string gameid)
    {
        var json = SimpleJSON.JSONNode.Parse("{}");
        json["command"] = "subscribe";
        json["identifier"] = "{\"channel\":\"UserChannel\",\"game\":\"" + gameid + "\"}";
        Singleton<Managers>.Instance.WsWrapper.Send(json.ToString());
    }

    public static void UnsubscribeGameChannel(string gameid)
    {
        var json = SimpleJSON.JSONNode.Parse("{}");
        json["command"] = "unsubscribe";
        json["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + gameid + "\"}";
        Singleton<Managers>.Instance.WsWrapper.Send(json.ToString());
    }

    public static void UnsubscribeUserChannel(string gameid)
    {
        var json = SimpleJSON.JSONNode.Parse("{}");
        json["command"] = "unsubscribe";
        json["identifier"] = "{\"channel\":\"UserChannel\",\"game\":\"" + gameid + "\"}";
        Singleton<Managers>.Instance.WsWrapper.Send(json.ToString());
    }

    protected void RiseConfirmSubscriptionReceived(string identifier)
    {
        // The identifier arrives as JSON text, so it is parsed a second time to get the channel
        // and game; this and the DTO building below happen only when a listener exists.
        if (ConfirmSubscriptionReceivedEvent != null)
        {
            var json = SimpleJSON.JSONNode.Parse(identifier);
            string channel = json["channel"].Value;
            string game = json["game"].Value;

            ConfirmSubscriptionReceivedEvent(channel, game);
        }
    }

    protected void RiseUpdateGameReceived(SimpleJSON.JSONNode node)
    {
        if (UpdateGameReceivedEvent != null)
        {
            var dto = new UpdateGameDTO(node);
            UpdateGameReceivedEvent(dto);
        }
    }

    protected void RiseGameStartReceived(SimpleJSON.JSONNode node)
    {
        // The message body is not read; listeners only learn that the game started.
        if (GameStartReceivedEvent != null)
        {
            GameStartReceivedEvent();
        }
    }
    protected void RiseRoomEventReceived(SimpleJSON.JSONNode node)
    {
        if (RoomEventReceivedEvent != null)
        {
            var dto = new RoomEventDTO(node);
            RoomEventReceivedEvent(dto);
        }
    }

    private void OnEnable()
    {
        // Subscribing here and leaving in OnDisable means messages are handled only while this
        // component is enabled.
        Singleton<Managers>.Instance.WsWrapper.MessageReceived += OnReceivedMessage;
    }

    private void OnDisable()
    {
        // Skipped when the manager singleton is already gone.
        if (Singleton<Managers>.Instance != null)
        {
            Singleton<Managers>.Instance.WsWrapper.MessageReceived -= OnReceivedMessage;
        }
    }
}
