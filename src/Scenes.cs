/*
 * Builds the "game play" scene and its table and deck prefabs in code rather than from saved
 * assets. RegisterGamePlay registers BuildGamePlay as the scene builder with Host, along with two
 * table prefabs and two deck prefabs. BuildGamePlay makes a camera and a "Game" node carrying
 * GameInitiator, PoolSetup and JokerGame, then fills JokerGame's fields with popups, score views,
 * chat, four seats, deck, table panels and podium views. The order of construction matters: the
 * podium and promo views copy references from JokerGame, so the score list, chat, missed-user
 * block and podium must be assigned before them. Every texture is blank and named after the key it
 * serves.
 */
using System.Collections.Generic;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The "game play" scene and the table and deck prefabs that GameInitiator loads by the paths
/// Settings.json names.
/// </summary>
public static partial class Program
{
    /// <summary>
    /// Indexed by seat number, both through (int)Anchor in BuildPlayer and through the loop index
    /// in BuildGamePlay. Its order must therefore match the Anchor values 0 to 3, and a seat index
    /// at or past its length throws.
    /// </summary>
    private static readonly string[] SeatNames = { "Bot", "Left", "Top", "Right" };
    /// <summary>
    /// Codenames become the keys of small sprite dictionaries. Smiles are used by the balloon and
    /// chat smile prefab, gifts and taunts by each seat's two message animators.
    /// </summary>
    private static readonly string[] SmileCodenames = { "smile_happy", "smile_sad" };
    private static readonly string[] GiftCodenames = { "gift_rose", "gift_beer" };
    private static readonly string[] TauntCodenames = { "izdevka_tomato" };
    /// <summary>
    /// Avatar local positions, in the same seat order as SeatNames. Bot is 350 below centre, Left
    /// is 800 to the left, Top is 350 above and Right is 800 to the right.
    /// </summary>
    private static readonly Vector3[] AvatarPositions = { new Vector3(0f, -350f), new Vector3(-800f, 0f), new Vector3(0f, 350f), new Vector3(800f, 0f) };

    private static void RegisterGamePlay()
    {
        Host.RegisterScene("game play", BuildGamePlay);
        // The table prefabs carry only a RectTransform. The two decks come from the same
        // CardPrefab builder and differ only in the prefab name.
        Host.RegisterPrefab("Tables/table_green", Host.NewPrefab("table_green").AddComponent<RectTransform>().gameObject);
        Host.RegisterPrefab("Tables/table_sand", Host.NewPrefab("table_sand").AddComponent<RectTransform>().gameObject);
        Host.RegisterPrefab("Decks/deck_classic", CardPrefab("deck_classic"));
        Host.RegisterPrefab("Decks/deck_gold", CardPrefab("deck_gold"));
    }

    /// <summary>
    /// A card: the one-sided body (sprite) and the double-sided body (mesh with back and face
    /// materials), the bend modifier, the projector shadow and the side shadows, and a sprite for
    /// every card code.
    /// </summary>
    private static GameObject CardPrefab(string name)
    {
        var prefab = Host.NewPrefab(name);
        // The components are cross-linked both ways, card and animation pointing at each other.
        // Animation and drag share one MegaBend instance, so a bend set by dragging is the one the
        // animation sees.
        var card = prefab.AddComponent<Card>();
        var animation = prefab.AddComponent<CardAnimation>();
        var drag = prefab.AddComponent<CardDrag>();
        var bend = prefab.AddComponent<MegaBend>();
        card.BoxCollider = prefab.AddComponent<BoxCollider2D>();
        card.CardAnimation = animation;
        animation.Card = card;
        animation.Bend = bend;
        drag.Card = card;
        drag.Bend = bend;

        animation.OneSidedBody = Child(prefab, "OneSidedBody");
        card.spriteRenderer = animation.OneSidedBody.AddComponent<SpriteRenderer>();
        animation.DoubleSidedBody = Child(prefab, "DoubleSidedBody");
        card.DoubleSidedBodyMeshRenderer = animation.DoubleSidedBody.AddComponent<MeshRenderer>();
        // Reading renderer.material in Unity gives the renderer its own material instance. That
        // instance becomes slot 0, and a copy of it becomes slot 1. The projector below gets a
        // further copy, so changing one of the three does not change the others.
        var back = card.DoubleSidedBodyMeshRenderer.material;
        card.DoubleSidedBodyMeshRenderer.materials = new[] { back, new Material(back) };
        animation.ShadowProjector = Child(prefab, "ShadowProjector");
        animation.ShadowProjector.AddComponent<Projector>().material = new Material(back);
        var shadow = animation.ShadowProjector.AddComponent<CardShadow>();
        shadow.transformContainer = prefab.transform;
        // Seven 64×64 shadow frames, named "shadow 0" to "shadow 6".
        shadow.frames = new Texture2D[7];
        for (int i = 0; i < shadow.frames.Length; i++)
        {
            shadow.frames[i] = new Texture2D(64, 64) { name = "shadow " + i };
        }
        animation.ShadowLeft = Child(prefab, "ShadowLeft");
        animation.ShadowRight = Child(prefab, "ShadowRight");

        // Builds the list of codes to make sprites for. The empty code comes first, then 9 ranks ×
        // 4 suits = 36 codes, then two codes from rank "5" and suit "J" that differ only in the
        // fifth constructor argument (0 and 1). That gives 39 entries in all.
        var codes = new List<string> { CardValue.GetEmptyCode() };
        foreach (var rank in new[] { "6", "7", "8", "9", "10", "J", "Q", "K", "A" })
        {
            foreach (var suit in new[] { "H", "D", "S", "C" })
            {
                codes.Add(new CardValue("", 0, rank, suit, 0, 0, "0").GetCode());
            }
        }
        codes.Add(new CardValue("", 0, "5", "J", 0, 0, "0").GetCode());
        codes.Add(new CardValue("", 0, "5", "J", 1, 0, "0").GetCode());
        card.CardSprites = new Card.CardSprite[codes.Count];
        for (int i = 0; i < codes.Count; i++)
        {
            // Each sprite spans its whole 180×265 texture with a centre pivot. The texture carries
            // the code as its name, so a sprite found by code can be told apart from the others.
            var texture = new Texture2D(180, 265) { name = codes[i] };
            card.CardSprites[i] = new Card.CardSprite { code = codes[i], sprite = Sprite.Create(texture, new Rect(0, 0, 180, 265), new Vector2(0.5f, 0.5f)) };
        }
        return prefab;
    }

    private static GameObject Child(GameObject parent, string name)
    {
        var child = new GameObject(name);
        // With worldPositionStays false, the child keeps its identity local transform under the
        // parent instead of keeping its world placement.
        child.transform.SetParent(parent.transform, false);
        return child;
    }

    private static void BuildGamePlay()
    {
        new GameObject("Main Camera").AddComponent<Camera>();
        var canvas = Node("Game");
        // GameInitiator, PoolSetup and JokerGame sit on the same "Game" object, and TablesRoot is
        // a rect under it.
        var initiator = canvas.AddComponent<GameInitiator>();
        initiator.PoolSetup = canvas.AddComponent<PoolSetup>();
        initiator.TablesRoot = Rect(canvas, "TablesRoot");
        var game = canvas.AddComponent<JokerGame>();
        initiator.Game = game;

        // Three popups come from BuildPopups. The other-user profile and the shop are then
        // appended to the same popups list.
        var popups = BuildPopups(canvas, new[] { PopupType.SaveScoreListSuccess, PopupType.EatGameDescription,
            PopupType.EatGameSuccess });
        // These flags and leagues dictionaries are built once and shared. Flags go to the profile
        // popup and the podium. Leagues go to the profile, every seat, the podium and all three
        // promos. The achievement prefab is likewise shared by profile and podium.
        var dictionaries = Node("Dictionaries", canvas);
        var flags = Sprites(dictionaries, "Flags", CountryCodes);
        var leagues = Sprites(dictionaries, "Leagues", LeagueSpriteNames());
        var achivment = AchivmentPrefab();
        popups.popups.Add(BuildOtherUserProfile(popups.gameObject, flags, leagues, achivment, BuildAchivmentDescription(canvas)));
        var shop = AddPopup<PopupShop>(popups.gameObject, PopupType.Shop);
        shop.TabGroup = shop.gameObject.AddComponent<TabGroup>();
        // The shop's TabGroup sits on the shop object itself. Its two switchers are children named
        // "Coins" and "Goods".
        shop.TabSwitchers = new[] { Add<TabSwitcher>(shop.gameObject, "Coins"), Add<TabSwitcher>(shop.gameObject, "Goods") };
        popups.popups.Add(shop);

        // This one ScoreView instance is also handed to UserMissedBlock and later to the podium
        // and promos. ScoreListViewShare is a second view built the same way but not shared with
        // them.
        var scoreView = BuildScoreView(canvas, "ScoreListView");
        game.ScoreListView = scoreView;
        game.ScoreListViewShare = BuildScoreView(canvas, "ScoreListViewShare");
        game.ChatView = BuildChatView(canvas);
        game.UserMissedBlock = Add<UserMissedBlock>(canvas, "UserMissedBlock");
        game.UserMissedBlock.ScoreView = scoreView;
        game.UserMissedBlock.ChatView = game.ChatView;

        game.Players = new PlayerView[GameConstants.PlayersCount];
        // One gift-message prefab is shared by every seat, for both its gift and its taunt
        // animator.
        var message = UiPrefab<Image>("GamePlay/GiftMessage").gameObject;
        for (int i = 0; i < GameConstants.PlayersCount; i++)
        {
            // Seat i gets the Anchor whose value is i, so Players[i], SeatNames[i] and
            // AvatarPositions[i] describe the same seat.
            game.Players[i] = BuildPlayer(canvas, (Anchor)i, leagues, message);
        }

        game.Deck = Add<Deck>(canvas, "Deck");
        game.Deck.DeckAnimation = game.Deck.gameObject.AddComponent<DeckAnimation>();
        game.CardsOnTable = Add<CardsOnTable>(canvas, "CardsOnTable");
        game.LonelyTrump = Add<LonelyTrump>(canvas, "LonelyTrump");
        // Six suit sprites, each named "suit " plus (CardSuit)i. For a value with no enum member,
        // that name shows the number.
        game.LonelyTrump.SuitSprites = new Sprite[6];
        for (int i = 0; i < 6; i++)
        {
            game.LonelyTrump.SuitSprites[i] = Sprite.Create(new Texture2D(64, 64) { name = "suit " + (CardSuit)i }, new Rect(0, 0, 64, 64), Vector2.zero);
        }
        game.DistributionOnAce = Add<DistributionOnAce>(canvas, "DistributionOnAce");
        // One child rect per seat, named from SeatNames in the same seat order as Players.
        game.DistributionOnAce.CardOnTablePositions = new Transform[GameConstants.PlayersCount];
        for (int i = 0; i < GameConstants.PlayersCount; i++)
        {
            game.DistributionOnAce.CardOnTablePositions[i] = Rect(game.DistributionOnAce.gameObject, SeatNames[i]);
        }
        game.PickTrumpSuitPanel = Add<PickTrumpSuitPanel>(canvas, "PickTrumpSuitPanel");
        game.PickTrumpSuitPanel.gameObject.AddComponent<Animator>();
        game.OrderPanel = BuildOrderPanel(canvas);
        // Two separate SelectJokerOptionPanel objects are kept, one in each field.
        game.SelectJokerOptionPanelFirst = Add<SelectJokerOptionPanel>(canvas, "SelectJokerOptionPanelFirst");
        game.SelectJokerOptionPanel = Add<SelectJokerOptionPanel>(canvas, "SelectJokerOptionPanel");
        game.LastTrick = Add<LastTrick>(canvas, "LastTrick");
        // Each of the two table animations under LastTrick gets its own Animation component.
        game.LastTrick.TableAnimation1 = Add<TableAnimation>(game.LastTrick.gameObject, "TableAnimation1");
        game.LastTrick.TableAnimation1.gameObject.AddComponent<Animation>();
        game.LastTrick.TableAnimation2 = Add<TableAnimation>(game.LastTrick.gameObject, "TableAnimation2");
        game.LastTrick.TableAnimation2.gameObject.AddComponent<Animation>();
        game.LastTrickHelper = Add<LastTrickHelper>(canvas, "LastTrickHelper");
        game.DistributionPanel = Add<DistributionPanel>(canvas, "DistributionPanel");
        game.StatusBar = Add<StatusBar>(canvas, "StatusBar");
        game.StatusBar.StatusMessagePrefab = UiPrefab<StatusBarMessage>("GamePlay/StatusMessage").gameObject;

        // The podium must be built before the promos, because BuildPromo copies game.Podium. All
        // three promos are PodiumPromoWin components that differ only in object name, and so in
        // clip names.
        game.Podium = BuildPodium(canvas, game, achivment, flags, leagues);
        game.PodiumPromoStart = BuildPromo(canvas, "PodiumPromoStart", game, leagues);
        game.PodiumPromoWin = BuildPromo(canvas, "PodiumPromoWin", game, leagues);
        game.PodiumPromoLose = BuildPromo(canvas, "PodiumPromoLose", game, leagues);
    }

    /// <summary>
    /// A seat. Its avatar sits at the table's edge; the gift and taunt animators under it fly
    /// their messages in the canvas from there to the receiver's avatar.
    /// </summary>
    private static PlayerView BuildPlayer(GameObject canvas, Anchor anchor, SpriteDictionary leagues, GameObject message)
    {
        // The seat object takes its name from SeatNames through the anchor's value.
        var player = Add<PlayerView>(canvas, SeatNames[(int)anchor]);
        player.Anchor = anchor;
        player.LeaguesDict = leagues;
        player.Avatar = Add<SpriteNormalizer>(player.gameObject, "Avatar");
        player.Avatar.transform.localPosition = AvatarPositions[(int)anchor];
        // The gift and taunt animators are children of the avatar, so their messages start from
        // where the avatar sits.
        player.GiftMessageAnimator = MessageAnimator(player.Avatar.gameObject, "GiftMessageAnimator", message, GiftCodenames);
        player.IzdevkiMessageAnimator = MessageAnimator(player.Avatar.gameObject, "IzdevkiMessageAnimator", message, TauntCodenames);
        player.Hand = Add<PlayerHand>(player.gameObject, "Hand");
        player.Hand.Anchor = anchor;
        // Only the Bot seat is the main hand. It gets a 0.547 card scale against 0.3 for the
        // others, and only its hand is moved, to 490 below the seat. Every hand gets the same 400
        // block width.
        player.Hand.IsMainHand = anchor == Anchor.Bot;
        player.Hand.CardsScale = anchor == Anchor.Bot ? 0.547f : 0.3f;
        player.Hand.CardsBlockWidth = 400f;
        if (anchor == Anchor.Bot)
        {
            player.Hand.transform.localPosition = new Vector3(0f, -490f, 0f);
        }
        player.Trick = Add<PlayerTrick>(player.gameObject, "Trick");
        player.Trick.gameObject.AddComponent<Animator>();
        player.Timer = Add<FilledTimer>(player.gameObject, "Timer");
        player.TouchAvatar = Add<TouchAvatarPanel>(player.gameObject, "TouchAvatar");
        player.TouchAvatar.gameObject.AddComponent<Animator>();
        player.BalloonSmileAnimator = Add<BalloonSmileAnimator>(player.gameObject, "BalloonSmileAnimator");
        player.BalloonSmileAnimator.Smiles = Sprites(player.BalloonSmileAnimator.gameObject, "Smiles", SmileCodenames);
        return player;
    }

    private static GiftMessageAnimator MessageAnimator(GameObject avatar, string name, GameObject message, string[] codenames)
    {
        var animator = Add<GiftMessageAnimator>(avatar, name);
        animator.MessagePrefab = message;
        // Takes the topmost ancestor of the avatar at build time, which is the root above the
        // seat. The cast throws InvalidCastException if that root has a plain Transform.
        animator.RootTransform = (RectTransform)avatar.transform.root;
        // Each animator gets its own dictionary holding only its codenames. That is two gifts for
        // the gift animator and one taunt for the taunt animator.
        animator.SmilesDict = Sprites(animator.gameObject, "Sprites", codenames);
        return animator;
    }

    private static OrderPanel BuildOrderPanel(GameObject canvas)
    {
        var panel = Add<OrderPanel>(canvas, "OrderPanel");
        panel.Buttons = new Button[10];
        panel.Digits = new TextMeshProUGUI[10];
        panel.StopCircles = new GameObject[10];
        // Ten order buttons, Order0 to Order9. Button 0 shows "-" and the others show their
        // number, each with a StopCircle child; the three arrays share the index.
        for (int i = 0; i < 10; i++)
        {
            panel.Buttons[i] = Add<Button>(panel.gameObject, "Order" + i);
            panel.Digits[i] = Add<TextMeshProUGUI>(panel.Buttons[i].gameObject, "Digit");
            panel.Digits[i].text = i == 0 ? "-" : i.ToString();
            panel.StopCircles[i] = Node("StopCircle", panel.Buttons[i].gameObject);
        }
        return panel;
    }

    /// <summary>
    /// A score view with the long (31 lines) and short (11 lines) sheets, four points a line.
    /// </summary>
    private static ScoreView BuildScoreView(GameObject canvas, string name)
    {
        var view = Add<ScoreView>(canvas, name);
        // Both sheets look up the same score-sprite dictionary.
        var sprites = ScoreSprites(view.gameObject);
        view.NormalSheet = BuildScoreSheet(view.gameObject, "NormalSheet", 32, sprites);
        view.ShortSheet = BuildScoreSheet(view.gameObject, "ShortSheet", 12, sprites);
        // Each button field is an array holding a single node.
        view.SaveScrenshotButton = new[] { Node("SaveScreenshotButton", view.gameObject) };
        view.SaveScrenshotRealButton = new[] { Node("SaveScreenshotRealButton", view.gameObject) };
        view.EatScoreButton = new[] { Node("EatScoreButton", view.gameObject) };
        return view;
    }

    /// <summary>
    /// One blank sprite for each key that a score point and its sum look up: the pass and the
    /// orders 1 to 9, the dash, every multiple of 10 up to 1000 either side, the marks and the
    /// digits.
    /// </summary>
    private static SpriteArraysDictionary ScoreSprites(GameObject parent)
    {
        // Builds the score-sprite keys: 8 marks, then "1" to "9", then 100 pairs of "10" to "1000"
        // and "neg_10" to "neg_1000", then "p_0" to "p_9". For example, tens = 37 adds "370" and
        // "neg_370". That makes 8 + 9 + 200 + 10 = 227 keys, with no key repeated.
        var keys = new[] { "pas", "shtanga", "delete", "premiya_galka", "premiya", "no_prem", "p_zpt", "minus" }
            .Concat(Enumerable.Range(1, 9).Select(order => order.ToString()))
            .Concat(Enumerable.Range(1, 100).SelectMany(tens => new[] { (tens * 10).ToString(), "neg_" + tens * 10 }))
            .Concat(Enumerable.Range(0, 10).Select(digit => "p_" + digit));
        var dictionary = Add<SpriteArraysDictionary>(parent, "ScoreSprites");
        // Each key gets a one-element Sprites array. ToArray evaluates the lazy query once, so the
        // dictionary holds fixed entries.
        dictionary.SpriteArrays = keys.Select(key => new SpriteArraysDictionary.SpriteArray
        {
            CodeName = key,
            Sprites = new[] { BlankSprite(key) }
        }).ToArray();
        return dictionary;
    }

    private static ScoreSheet BuildScoreSheet(GameObject parent, string name, int lines, SpriteArraysDictionary sprites)
    {
        var sheet = Add<ScoreSheet>(parent, name);
        sheet.HiResScreenShots = Add<HiResScreenShots>(sheet.gameObject, "HiResScreenShots");
        // The names, place names, place numbers and place sprites each hold one slot per player.
        // The place sprites are named "place 1" upward.
        sheet.Names = Row<TextMeshProUGUI>(sheet.gameObject, "Name", GameConstants.PlayersCount);
        sheet.PlaceNames = Row<TextMeshProUGUI>(sheet.gameObject, "PlaceName", GameConstants.PlayersCount);
        sheet.PlaceNumbers = Row<Image>(sheet.gameObject, "PlaceNumber", GameConstants.PlayersCount);
        sheet.PlaceSprites = new Sprite[GameConstants.PlayersCount];
        for (int i = 0; i < GameConstants.PlayersCount; i++)
        {
            sheet.PlaceSprites[i] = Sprite.Create(new Texture2D(32, 32) { name = "place " + (i + 1) }, new Rect(0, 0, 32, 32), Vector2.zero);
        }
        sheet.ScoreLineViews = new List<ScoreLineView>();
        var container = Rect(sheet.gameObject, "Container");
        sheet.Container = container;
        // Lines are appended in order, so ScoreLineViews[i] is "Line" + (i + 1). Each line's inner
        // Container holds one ScorePointView per player.
        for (int i = 0; i < lines; i++)
        {
            var line = Add<ScoreLineView>(container.gameObject, "Line" + (i + 1));
            line.Container = Node("Container", line.gameObject);
            line.ScorePoints = Row<ScorePointView>(line.Container, "Point", GameConstants.PlayersCount);
            foreach (var point in line.ScorePoints)
            {
                // A point and its Sum view both read the sheet's shared dictionary.
                point.SpriteDictionary = sprites;
                point.Sum = Add<FloatView>(point.gameObject, "Sum");
                point.Sum.Sprites = sprites;
            }
            sheet.ScoreLineViews.Add(line);
        }
        return sheet;
    }

    /// <summary>
    /// The chat: phrases, smiles, gifts and taunts tabs in one tab group, and the destinations with
    /// a radio item for everyone and one for each other player.
    /// </summary>
    private static ChatView BuildChatView(GameObject canvas)
    {
        var chat = Add<ChatView>(canvas, "ChatView");
        chat.TabGroup = chat.gameObject.AddComponent<TabGroup>();
        var destinations = Add<ChatDestinations>(chat.gameObject, "ChatDestinations");
        destinations.ToggleGroup = destinations.gameObject.AddComponent<ToggleGroup>();
        // Four receiver items, all in one ToggleGroup, so turning one on turns the others off.
        // FirstToggle and SecondToggle are items 0 and 1.
        destinations.RadioItems = new ChatRadioItem[4];
        for (int i = 0; i < 4; i++)
        {
            var item = Add<ChatRadioItem>(destinations.gameObject, "Receiver" + i);
            item.gameObject.AddComponent<Toggle>().group = destinations.ToggleGroup;
            destinations.RadioItems[i] = item;
        }
        destinations.FirstToggle = destinations.RadioItems[0].GetComponent<Toggle>();
        destinations.SecondToggle = destinations.RadioItems[1].GetComponent<Toggle>();
        chat.Destinations = destinations;

        // One phrase prefab serves the phrases, gift and taunt tabs. The smiles tab gets its own
        // prefab, which carries a smiles dictionary.
        var phrase = UiPrefab<PhraseView>("GamePlay/Phrase").gameObject;
        chat.PhrasesTab = Add<PhrasesChatTab>(chat.gameObject, "PhrasesChatTab");
        chat.PhrasesTab.PhrasePrefab = phrase;
        chat.PhrasesTab.TabSwitcher = chat.PhrasesTab.gameObject.AddComponent<ChatTabSwitcher>();
        chat.SmilesTab = Add<SmilesChatTab>(chat.gameObject, "SmilesChatTab");
        chat.SmilesTab.SmilePrefab = UiPrefab<PhraseView>("GamePlay/Smile",
            smile => smile.Smiles = Sprites(smile.gameObject, "Smiles", SmileCodenames)).gameObject;
        chat.SmilesTab.gameObject.AddComponent<ChatTabSwitcher>();
        chat.PodarkiTab = Add<GiftChatTab>(chat.gameObject, "PodarkiChatTab");
        chat.PodarkiTab.PhrasePrefab = phrase;
        chat.PodarkiTab.TabSwitcher = chat.PodarkiTab.gameObject.AddComponent<ChatTabSwitcher>();
        chat.IzdevkiTab = Add<GiftChatTab>(chat.gameObject, "IzdevkiChatTab");
        chat.IzdevkiTab.PhrasePrefab = phrase;
        chat.IzdevkiTab.TabSwitcher = chat.IzdevkiTab.gameObject.AddComponent<ChatTabSwitcher>();
        // TabPhrases and TabJokes point at the switchers of the phrases tab and the PodarkiTab.
        chat.TabPhrases = chat.PhrasesTab.TabSwitcher;
        chat.TabJokes = chat.PodarkiTab.TabSwitcher;
        return chat;
    }

    private static PodiumView BuildPodium(GameObject canvas, JokerGame game, GameObject achivment, SpriteDictionary flags, SpriteDictionary leagues)
    {
        var podium = Add<PodiumView>(canvas, "PodiumView");
        podium.FlagsDict = flags;
        podium.LeaguesDict = leagues;
        podium.Animation = podium.gameObject.AddComponent<Animation>();
        // Five empty one-second clips, each added under its own name, so Animation.Play with that
        // name finds it.
        foreach (var clip in new[] { "podium show", "podium show promo win", "podium show rooms", "podium show score list", "podium hide score list" })
        {
            podium.Animation.AddClip(new AnimationClip { name = clip, length = 1f }, clip);
        }
        podium.RegularBlocks = MarksOf(podium.gameObject, "RegularBlock", GameConstants.PlayersCount, true);
        podium.PromoBlocks = MarksOf(podium.gameObject, "PromoBlock", GameConstants.PlayersCount, true);
        podium.JumpBlocks = MarksOf(podium.gameObject, "JumpBlock", GameConstants.PlayersCount, true);
        podium.RegularNames = Row<TextMeshProUGUI>(podium.gameObject, "RegularName", GameConstants.PlayersCount);
        podium.RegularPointsChanges = Row<TextMeshProUGUI>(podium.gameObject, "RegularPointsChange", GameConstants.PlayersCount);
        podium.RegularPointsChangesMainPlayer = Row<TextMeshProUGUI>(podium.gameObject, "RegularPointsChangeMainPlayer", GameConstants.PlayersCount);
        podium.PromoNames = Row<TextMeshProUGUI>(podium.gameObject, "PromoName", GameConstants.PlayersCount);
        // One promo-series view per seat, named "PromoView1" upward.
        podium.PromoViews = new PromoSeriesView[GameConstants.PlayersCount];
        for (int i = 0; i < GameConstants.PlayersCount; i++)
        {
            podium.PromoViews[i] = PromoSeriesOf(podium.gameObject, "PromoView" + (i + 1));
        }
        podium.RoomNames = Row<TextMeshProUGUI>(podium.gameObject, "RoomName", GameConstants.PlayersCount);
        podium.RoomChipsChanges = Row<TextMeshProUGUI>(podium.gameObject, "RoomChipsChange", GameConstants.PlayersCount);
        podium.JumpNames = Row<TextMeshProUGUI>(podium.gameObject, "JumpName", GameConstants.PlayersCount);
        podium.JumpLeagueNames = Row<TextMeshProUGUI>(podium.gameObject, "JumpLeagueName", GameConstants.PlayersCount);
        podium.JumpLeagues = Row<Image>(podium.gameObject, "JumpLeague", GameConstants.PlayersCount);
        podium.JumpArrows = Row<Image>(podium.gameObject, "JumpArrow", GameConstants.PlayersCount);
        podium.AchivmentPrefab = achivment;
        // The ladder-item prefab builds its own flags dictionary rather than reusing the shared
        // one.
        podium.LadderItemPrefab = UiPrefab<PodiumLadderItem>("GamePlay/LadderItem",
            item => item.FlagsDict = Sprites(item.gameObject, "Flags", CountryCodes)).gameObject;
        // The podium shares the JokerGame's score list, chat and missed-user block. These must
        // already be assigned when BuildPodium runs.
        podium.ScoreView = game.ScoreListView;
        podium.ChatView = game.ChatView;
        podium.UserMissedBlock = game.UserMissedBlock;
        return podium;
    }

    private static PodiumPromoWin BuildPromo(GameObject canvas, string name, JokerGame game, SpriteDictionary leagues)
    {
        var promo = Add<PodiumPromoWin>(canvas, name);
        promo.LeaguesDict = leagues;
        promo.Animation = promo.gameObject.AddComponent<Animation>();
        // Clip names derive from the object name, for example "PodiumPromoLose show" and
        // "PodiumPromoLose hide". Each promo therefore owns distinct clips, each added under its
        // own name.
        promo.ShowClip = new AnimationClip { name = name + " show", length = 1f };
        promo.HideClip = new AnimationClip { name = name + " hide", length = 1f };
        promo.Animation.AddClip(promo.ShowClip, promo.ShowClip.name);
        promo.Animation.AddClip(promo.HideClip, promo.HideClip.name);
        promo.PromoView = PromoSeriesOf(promo.gameObject, "PromoView");
        promo.Podium = game.Podium;
        promo.ScoreView = game.ScoreListView;
        promo.ChatView = game.ChatView;
        promo.UserMissedBlock = game.UserMissedBlock;
        return promo;
    }
}
