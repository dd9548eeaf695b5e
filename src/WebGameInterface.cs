/*
 * Runs the game over the shared WsWrapper socket. Init stores the game id and hooks the socket
 * events. When the connection opens, it subscribes to a game channel and a user channel and then
 * notifies JokerGame. Each incoming frame is parsed, its type is resolved, and it is routed to a
 * handler that wraps the node in a DTO and calls JokerGame.Instance. Each outgoing method builds
 * the same envelope: a command, an identifier string that holds the channel and game id, and for
 * messages a data string that holds the action.
 */
using System;
using SimpleJSON;
using UnityEngine;

public class WebGameInterface : GameInterface
{
    /// <summary>
    /// Set only by Init and embedded in every identifier, so it must be assigned before any frame
    /// is sent.
    /// </summary>
    private string _gameId;
    
    public WebGameInterface()
    {
    }

    /// <summary>
    /// Handlers are added, not replaced, so calling Init twice would deliver each event twice. Init
    /// must run before the connection opens, or OnConnectionOpened never fires.
    /// </summary>
    public override void Init(string gameid)
    {
        _gameId = gameid;

        Singleton<Managers>.Instance.WsWrapper.ConnectionOpened +=
            OnConnectionOpened;

        Singleton<Managers>.Instance.WsWrapper.MessageReceived +=
            OnMessageReceived;
    }

    /// <summary>
    /// Detaches only the two event handlers and sends no unsubscribe commands. It does nothing when
    /// the Managers instance is already gone.
    /// </summary>
    public override void Terminate()
    {
        if (Singleton<Managers>.Instance != null) {
            Singleton<Managers>.Instance.WsWrapper.ConnectionOpened -=
                OnConnectionOpened;

            Singleton<Managers>.Instance.WsWrapper.MessageReceived -=
                OnMessageReceived;
        }
    }

    /// <summary>
    /// Confirmations for these subscriptions arrive later as confirm_subscription frames.
    /// </summary>
    private void OnConnectionOpened()
    {
        SubscribeGameChannel();
        SubscribeUserChannel();

        JokerGame.Instance.OnConnectionOpened();
    }

    /// <summary>
    /// The type is read from message.type first, and a top-level type then overrides it. For
    /// {"type":"ping"} the type is ping: the frame is not logged and no case matches. A frame that
    /// has neither field is logged as an error and dropped.
    /// </summary>
    private void OnMessageReceived(string msg)
    {
        JSONNode node = JSON.Parse(msg);

        string type = null;

        if (node["message"] != null && node["message"]["type"] != null) {
            type = node["message"]["type"].Value;
        }

        if (node["type"] != null) {
            type = node["type"].Value;
        }

        if (type == null) {
            Debug.LogError("MenuWebInterface unknown message: \n" + node.ToString(""));
            return;
        }
        
        if (!type.Equals("ping")) {
            Debug.Log("OnReceivedMessage, time: " + Time.realtimeSinceStartup + "\n" + node.ToString(""));
        }
        
        // Types with no case, and gamestart, are ignored. gamedeal and readycards share one
        // handler.
        switch (type){
            case "confirm_subscription":
                OnConfirmSubscription(node);
                break;
            case "gamestart":
                break;
            case "update_game":
                OnUpdateGameReceived(node);
                break;
            case "draw_leader":
                OnDrawLeaderReceived(node);
                break;
            case "deal":
                OnDealReceived(node);
                break;
            case "wait_for":
                OnWaitForReceived(node);
                break;
            case "update_wait_for":
                OnUpdareWaitForReceived(node);
                break;
            case "results":
                OnResultsReceived(node);
                break;
            case "gamedeal":
                OnReadyCardsReceived(node);
                break;
            case "readycards":
                OnReadyCardsReceived(node);
                break;
            case "user_missed":
                OnUserMissedReceived(node);
                break;
            case "user_recovered":
                OnUserRecoveredReceived(node);
                break;
            case "gamedone":
                OnDameDone(node);
                break;
            case "chat":
                OnChatMessage(node);
                break;
            case "channel_error":
                OnChannelError(node);
                break;
        }
    }

    /// <summary>
    /// The identifier arrives as a JSON string, so it is parsed a second time. Only the UserChannel
    /// confirmation triggers GetUpdateGame, so game state is requested once the user channel is
    /// confirmed.
    /// </summary>
    protected void OnConfirmSubscription(JSONNode node)
    {
        JSONNode identifier = JSON.Parse(node["identifier"].Value);
        string channel = identifier["channel"].Value;
        string gameId = identifier["game"].Value;
        Debug.Log("JokerGame. OnConfirmSubscription, channel: " + channel + ", gameId: " + gameId);

        if (channel.Equals("UserChannel")) {
            JokerGame.Instance.GetUpdateGame();
        }
    }

    protected void OnDrawLeaderReceived(JSONNode node)
    {
        UpdateGameDTO updateGame = new UpdateGameDTO(node);

        JokerGame.Instance.DrawLeader(updateGame);
    }

    protected void OnUpdateGameReceived(JSONNode node)
    {
        UpdateGameDTO updateGame = new UpdateGameDTO(node);

        JokerGame.Instance.UpdateGame(updateGame);
    }

    protected void OnDealReceived(JSONNode node)
    {
        UpdateGameDTO updateGame = new UpdateGameDTO(node);

        JokerGame.Instance.Deal(updateGame);
    }

    protected void OnWaitForReceived(JSONNode node)
    {
        WaitForDTO waitFor = new WaitForDTO(node);

        // States other than Order and Hit are ignored.
        if (waitFor.GameState == GameState.Order) {
            JokerGame.Instance.WaitForOrder(waitFor);
        }

        if (waitFor.GameState == GameState.Hit) {
            JokerGame.Instance.WaitForHit(waitFor);
        }
    }

    protected void OnUpdareWaitForReceived(JSONNode node)
    {
        WaitForDTO waitFor = new WaitForDTO(node);

        JokerGame.Instance.UpdateWaitForHit(waitFor);
    }

    protected void OnResultsReceived(JSONNode node)
    {
        ResultsDTO results = new ResultsDTO(node);

        JokerGame.Instance.Results(results);
    }

    protected void OnReadyCardsReceived(JSONNode node)
    {
        ReadyCardsDTO cards = new ReadyCardsDTO(node);

        JokerGame.Instance.ReadyCards(cards);
    }

    protected void OnUserMissedReceived(JSONNode node)
    {
        // Only the user_missed and user_recovered handlers return early when there is no game
        // instance.
        if (JokerGame.Instance == null) {
            return;
        }
        
        UserMissedDTO userMissed = new UserMissedDTO(node);

        JokerGame.Instance.UserMissed(userMissed);
    }

    protected void OnUserRecoveredReceived(JSONNode node)
    {
        if (JokerGame.Instance == null) {
            return;
        }
        
        // A recovered user is read with the same DTO shape as a missed one.
        UserMissedDTO userMissed = new UserMissedDTO(node);
        
        JokerGame.Instance.UserRecovered(userMissed);
    }

    protected void OnDameDone(JSONNode node)
    {
        GameDoneDTO gameDone = new GameDoneDTO(node);

        JokerGame.Instance.GameDone(gameDone);
    }

    /// <summary>
    /// Chat frames are read as a ChatMessageDTO and reach the game through ChatMessage.
    /// </summary>
    protected void OnChatMessage(JSONNode node)
    {
        ChatMessageDTO chatMessage = new ChatMessageDTO(node);

        JokerGame.Instance.ChatMessage(chatMessage);
    }

    protected void OnChannelError(JSONNode node)
    {
        ChannelErrorDTO channelError = new ChannelErrorDTO(node);

        JokerGame.Instance.ChannelError(channelError);
    }
    
    /// <summary>
    /// identifier and data are assigned as strings, so they are sent as escaped JSON text inside
    /// the outer object. With _gameId "42", identifier holds {"channel":"UserChannel","game":"42"}.
    /// </summary>
    public override void UpdateGame()
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "message";
        node["identifier"] = "{\"channel\":\"UserChannel\",\"game\":\"" + _gameId + "\"}";
        node["data"] = "{\"action\":\"update_game\"}";

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    /// <summary>
    /// Requests for this player's view (update_game, draw_game, update_wait_for) go to UserChannel.
    /// Moves and acknowledgements go to GameChannel.
    /// </summary>
    public override void GetDistribution()
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "message";
        node["identifier"] = "{\"channel\":\"UserChannel\",\"game\":\"" + _gameId + "\"}";
        node["data"] = "{\"action\":\"draw_game\"}";

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    public override void SendDistributionDone()
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "message";
        node["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + _gameId + "\"}";
        node["data"] = "{\"action\":\"draw_done\"}";

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    public override void SendTrump(CardSuit trump)
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "message";
        node["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + _gameId + "\"}";
        // The enum's ToString sends the suit's name as a quoted string. The doubled braces are
        // literal braces in string.Format.
        node["data"] = string.Format("{{\"action\":\"set_trump\",\"trump\":\"{0}\"}}", trump);

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    public override void SendOrder(int order)
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "message";
        node["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + _gameId + "\"}";
        // The order is sent as an unquoted JSON number.
        node["data"] = string.Format("{{\"action\":\"set_order\",\"order\":{0}}}", order);

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    public override void UpdateWaitFor()
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "message";
        node["identifier"] = "{\"channel\":\"UserChannel\",\"game\":\"" + _gameId + "\"}";
        node["data"] = "{\"action\":\"update_wait_for\"}";

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    public override void SendHit(CardValue cardValue)
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "message";
        node["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + _gameId + "\"}";
        if (cardValue.Suit == CardSuit.J) {
            if (cardValue.OptionSuit == CardSuit.I) {
                node["data"] = string.Format("{{\"action\":\"set_trick\",\"trick\":\"{0}\",\"option\":{1}}}", cardValue.Id, (int) cardValue.Option);
            } else {
                node["data"] = string.Format("{{\"action\":\"set_trick\",\"trick\":\"{0}\",\"option\":{1},\"option_suit\":\"{2}\"}}", cardValue.Id, (int) cardValue.Option, cardValue.OptionSuit);
            }
        } else {
            node["data"] = string.Format("{{\"action\":\"set_trick\",\"trick\":\"{0}\"}}", cardValue.Id);
        }

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    /// <summary>
    /// Private because OnConnectionOpened is the only caller, once the socket is open.
    /// </summary>
    private void SubscribeGameChannel()
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "subscribe";
        node["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + _gameId + "\"}";

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    private void SubscribeUserChannel()
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "subscribe";
        node["identifier"] = "{\"channel\":\"UserChannel\",\"game\":\"" + _gameId + "\"}";

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    /// <summary>
    /// Sends the unsubscribe command for the game channel. It does not detach the socket event
    /// handlers, which Terminate does.
    /// </summary>
    public override void UnsubscribeGameChannel()
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "unsubscribe";
        node["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + _gameId + "\"}";

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    public override void UnsubscribeUserChannel()
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "unsubscribe";
        node["identifier"] = "{\"channel\":\"UserChannel\",\"game\":\"" + _gameId + "\"}";

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }

    /// <summary>
    /// The chat details are packed into an inner JSON object with the numeric ids converted to
    /// strings. Only that object carries the category.
    /// </summary>
    public override void SendChatMessage(int sender, int receiver, string codename, string category)
    {
        JSONNode node = JSON.Parse("{}");
        node["command"] = "message";
        node["identifier"] = "{\"channel\":\"GameChannel\",\"game\":\"" + _gameId + "\"}";

        JSONNode chatmessage = JSON.Parse("{}");
        chatmessage["sender"] = sender.ToString();
        chatmessage["receiver"] = receiver.ToString();
        chatmessage["codename"] = codename;
        chatmessage["category"] = category;

        // SaveToBase64 serializes the inner object and encodes it as Base64, so it fits inside the
        // quoted message field. The codename is also sent separately as product.
        node["data"] = string.Format("{{\"action\":\"chat_message\",\"message\":\"{0}\",\"product\":\"{1}\"}}", chatmessage.SaveToBase64(), codename);

        Singleton<Managers>.Instance.WsWrapper.Send(node.ToString());
    }
}
