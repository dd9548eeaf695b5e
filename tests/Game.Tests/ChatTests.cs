/*
 * Plays a rating game against bots and works the in-game chat from seat avatars. Each step sends a
 * method to a scene object by path and waits for the visible result on the local player's balloon,
 * on a gift message or in a popup. The second test adds a medal to another seat's server record,
 * then checks that the profile popup shows it and clears its children on hide.
 */
using System;
using System.Linq;
using StandInServer;
using UnityEngine;
using Xunit;

/// <summary>
/// Chat and the other player's profile from a seat's avatar.
/// </summary>
public class ChatTests
{
    [Fact]
    public void ChatFromAvatarShowsBalloonAndOpensShopWhenCashIsShort()
    {
        // A 60-second turn timeout keeps turns from expiring while the chat is driven.
        using var run = GamePlayTests.EnterGame(new ServerOptions { TurnTimeout = TimeSpan.FromSeconds(60) });
        var game = JokerGame.Instance;
        // Waits until the phrases tab has at least one entry.
        run.Until(() => game.ChatView.PhrasesTab.Grid.childCount > 0);
        Host.Execute("send Game/Left/TouchAvatar Switch");
        Assert.True(game.Players[1].TouchAvatar.LockUI.activeSelf);
        Host.Execute("send Game/Left/TouchAvatar OpenChatMesages");
        Assert.True(game.ChatView.Animator.GetBool("open") && game.ChatView.PhrasesTab.IsOpen);
        // The left avatar belongs to Players[1], so its position is the chat's receiver.
        Assert.Equal(game.Players[1].UserItem.Position, game.ChatView.Destinations.GetReceiverPosition());

        Host.Execute("send Game/ChatView SendChatMessageClick");
        var balloon = game.Players[0].BalloonPhraseAnimator;
        run.Until(() => balloon.TextMesh2.text.Trim() == "Привет");
        // The balloon over the local player shows the receiver's name followed by a colon.
        Assert.Equal(game.Players[1].UserItem.ScreenName + ":", balloon.TextMesh1.text);

        Host.Execute("send Game/ChatView/SmilesChatTab/Grid1/Smile(Clone) OnClick");
        var smile = game.Players[0].BalloonSmileAnimator;
        run.Until(() => smile.Smile.sprite != null);
        Assert.Equal("smile_happy", smile.Smile.sprite.name);

        Host.Execute("send Game/Top/TouchAvatar OpenChatJokes");
        Host.RunFor(0.1f);
        Host.Execute("send Game/ChatView SendChatMessageClick");
        // From the top avatar the jokes tab sends a gift, shown as a GiftMessage clone with the
        // gift_rose sprite and addressed to Players[2]; the message object is then removed.
        run.Until(() => Host.Execute("show Game").Contains("GiftMessage(Clone) [Image: sprite gift_rose]"));
        run.Until(() => balloon.TextMesh1.text == game.Players[2].UserItem.ScreenName + ":");
        run.Until(() => GameObject.Find("GiftMessage(Clone)") == null);

        // With no coins on the server record, sending the rose gift directly opens the shop.
        Store.Instance.FindUser(game.Players[0].UserItem.Uid).Coins = 0;
        var rose = GameRun.Managers.ProductList.ProductList.Podarki.First(p => p.codename == "gift_rose");
        game.SendChatMessage(rose, game.Players[2].UserItem.Position);
        run.Until(() => PopupController.instance.GetPopup(PopupType.Shop).IsOpen);
    }

    [Fact]
    public void AvatarOpensOtherPlayersProfile()
    {
        using var run = GamePlayTests.EnterGame(new ServerOptions { TurnTimeout = TimeSpan.FromSeconds(60) });
        var profile = (OtherUserProfile)PopupController.instance.GetPopup(PopupType.OtherUserProfile);
        lock (Store.Instance.Lock)
        {
            Store.Instance.FindUser(JokerGame.Instance.Players[2].UserItem.Uid).Medals.Add(new Medal { Codename = "first_win", MedalSize = 1 });
        }
        Host.Execute("send Game/Top/TouchAvatar OpenProfile");
        Assert.True(profile.IsOpen);
        run.Until(() => profile.ScreenNameMini.text == JokerGame.Instance.Players[2].UserItem.ScreenName);
        // The single medal added above must be the only achievement row.
        Assert.Equal(1, profile.AchivmentsProfileRoot.childCount);
        Host.RunFor(0.3f);
        Host.Execute("send Game/Popups/OtherUserProfile Hide");
        // GetComponentsInChildren includes the popup's own Transform, so a length of 1 means
        // hiding removed every child it built.
        run.Until(() => profile.GetComponentsInChildren<Transform>().Length == 1);
    }
}
