/*
 * Builds the main menu and launch scenes and registers the prefabs they load, then hands control
 * to Host, which starts the "launch" scene. Register binds each scene name to a builder delegate
 * and calls RegisterGamePlay and RegisterAudio at once. Each builder makes GameObject trees with
 * the Node, Add, Panel and Rect helpers and fills component fields, either directly or by name
 * through Set's reflection. Shared objects are built once in BuildMainMenu and handed down to
 * every screen that uses them: the flag and league dictionaries, the popup controller, the loading
 * screens and the achievement prefab. Many panels start inactive, and Set throws on a field name
 * that the target type chain does not declare.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The start. The project's scene and prefab files are not part of the sources, so this registers
/// what they hold: the scenes "launch", "main menu" and "game play" and the prefabs that Resources
/// paths and prefab fields name. References a builder leaves null are filled by the player when
/// the scene loads; arrays, prefabs and shared references are set here.
/// </summary>
public static partial class Program
{
    public static void Main(string[] args)
    {
        // Registration runs before Host.Run so that "launch" and the registered prefab paths are
        // known when the first scene starts.
        Register();
        Host.Run("launch");
    }

    public static void Register()
    {
        // BuildLaunch and BuildMainMenu are passed as delegates and run only when Host builds that
        // scene, while RegisterGamePlay and RegisterAudio run here, immediately.
        Host.RegisterScene("launch", BuildLaunch);
        Host.RegisterScene("main menu", BuildMainMenu);
        RegisterGamePlay();
        RegisterAudio();
    }

    private static void BuildLaunch()
    {
        // The launch scene is a single root object carrying a LaunchScreen.
        Node("Launch").AddComponent<LaunchScreen>();
    }

    private static void BuildMainMenu()
    {
        var canvas = Node("Canvas");
        // MenuAnimator sits on the Canvas root and gets its panels as each is built: SplashScreen
        // starts hidden, while UserProfile and Home start visible.
        var menuAnimator = canvas.AddComponent<MenuAnimator>();
        menuAnimator.SplashScreen = Panel(canvas, "SplashScreen", false);
        menuAnimator.UserProfile = Panel(canvas, "UserProfile", true);
        menuAnimator.Home = Panel(canvas, "Home", true);

        // The dictionaries are built once and passed to every screen. CountryCodes gives six flag
        // sprites, and LeagueSpriteNames gives twelve league sprites, a frame and a mark for each
        // of the six JLeague names.
        var dictionaries = Node("Dictionaries", canvas);
        var flags = Sprites(dictionaries, "Flags", CountryCodes);
        var leagues = Sprites(dictionaries, "Leagues", LeagueSpriteNames());

        var initiator = canvas.AddComponent<MenuInitiator>();
        initiator.MenuAnimator = menuAnimator;
        // BuildAuthScreen returns the auth screen already deactivated, and the initiator keeps its
        // GameObject.
        initiator.AuthScreen = BuildAuthScreen(canvas, flags).gameObject;

        // The controller starts with five plain popups for the login and reset errors.
        // BuildMenuScreens and BuildGameMenus append to the same list, so the controller must
        // exist before they run.
        var popups = BuildPopups(canvas, new[] { PopupType.LoginError01, PopupType.LoginError02, PopupType.LoginError03,
            PopupType.PasswordReset, PopupType.PasswordResetError01 });

        // Later siblings under a UI canvas draw on top, so these calls also set the stacking: menu
        // screens first, then the game menus, then the debug tools.
        BuildMenuScreens(canvas, menuAnimator, popups, flags, leagues);
        BuildGameMenus(canvas, menuAnimator, popups, flags, leagues);
        BuildDebugTools(canvas, flags, leagues);
    }

    /// <summary>
    /// The rating game, rooms, resume and loading screens of the main menu.
    /// </summary>
    private static void BuildGameMenus(GameObject canvas, MenuAnimator menuAnimator, PopupController popups, SpriteDictionary flags,
        SpriteDictionary leagues)
    {
        // MenuWebInterface is added to the canvas with none of its fields set here.
        canvas.AddComponent<MenuWebInterface>();
        // Both loading screens are root objects with no parent. The plain one goes only to
        // RatingGameWaiting, while the one without loading is shared by the two recover buttons,
        // the waiting screen and RoomView.
        var loadingScreen = LoadingScreen("LoadingScreen");
        var loadingScreenWithoutLoading = LoadingScreen("LoadingScreenWithoutLoading");

        menuAnimator.SelectGame = Panel(canvas, "SelectGame", false);
        var selectGame = menuAnimator.SelectGame.gameObject.AddComponent<SelectGameView>();
        // The recover buttons are children of SelectGame and both get the same loading screen.
        selectGame.RatingGameRecover = Add<RecoverGameButton>(selectGame.gameObject, "RatingGameRecover");
        selectGame.RoomGameRecover = Add<RecoverGameButton>(selectGame.gameObject, "RoomGameRecover");
        selectGame.RatingGameRecover.LoadingScreenWithoutLoading = loadingScreenWithoutLoading;
        selectGame.RoomGameRecover.LoadingScreenWithoutLoading = loadingScreenWithoutLoading;
        selectGame.gameObject.AddComponent<RoomMenu>();
        var ratingGameStart = selectGame.gameObject.AddComponent<RatingGameStart>();
        // These two buttons are inactive panels under SelectGame, handed to RatingGameStart as
        // GameObjects.
        ratingGameStart.СrutchPrepareGameButton = Panel(selectGame.gameObject, "PrepareGameButton", false).gameObject;
        ratingGameStart.СrutchPrepareShortGameButton = Panel(selectGame.gameObject, "PrepareShortGameButton", false).gameObject;

        menuAnimator.PrepareGame = Panel(canvas, "PrepareGame", false);
        var waiting = menuAnimator.PrepareGame.gameObject.AddComponent<RatingGameWaiting>();
        waiting.LoadingScreen = loadingScreen;
        waiting.LoadingScreenWithoutLoading = loadingScreenWithoutLoading;
        // Seats makes GameConstants.PlayersCount WaitingItem children, Seat1 upward, and each one
        // gets the scene's dictionaries.
        waiting.UserItemViews = Seats<WaitingItem>(waiting.gameObject, flags, leagues);

        menuAnimator.RoomsWaiting = Panel(canvas, "RoomsWaiting", false);
        var roomView = menuAnimator.RoomsWaiting.gameObject.AddComponent<RoomView>();
        roomView.LoadingScreenWithoutLoading = loadingScreenWithoutLoading;
        roomView.RoomViewItems = Seats<RoomViewItem>(roomView.gameObject, flags, leagues);

        menuAnimator.RoomsList = Panel(canvas, "RoomsList", false);
        var roomJoin = menuAnimator.RoomsList.gameObject.AddComponent<RoomJoin>();
        // The out parameters write straight into the component's tab fields. The language only
        // allows this because they are fields, not properties.
        RulesTabs(roomJoin.gameObject, out roomJoin.ClassicTab, out roomJoin.YardTab, out roomJoin.NegativeTab);
        // The room row is built once, filled with Player seats, deactivated and given as
        // RoomPrefab. It stays an inactive child of RoomsList.
        var roomItem = Add<RoomJoinItem>(roomJoin.gameObject, "RoomItem");
        roomItem.Players = Seats<UserItemAvatarView>(roomItem.gameObject, flags, leagues, "Player");
        roomItem.gameObject.SetActive(false);
        roomJoin.RoomPrefab = roomItem.gameObject;

        menuAnimator.RoomsCreate = Panel(canvas, "RoomsCreate", false);
        var roomPrepare = menuAnimator.RoomsCreate.gameObject.AddComponent<RoomPrepare>();
        RulesTabs(roomPrepare.gameObject, out roomPrepare.ClassicTab, out roomPrepare.YardTab, out roomPrepare.NegativeTab);

        // JoinRoom and NoCoins join the same popups list as the login popups, after the entries
        // BuildMenuScreens added.
        popups.popups.Add(AddPopup<PopupJoinRoom>(popups.gameObject, PopupType.JoinRoom));
        popups.popups.Add(AddPopup<Popup>(popups.gameObject, PopupType.NoCoins));
    }

    /// <summary>
    /// A loading screen: a root object that survives the scene change, hidden until LounchLoading.
    /// Its Animator's "show" clip runs the progress to 100, loads the scene (LoadingGamePlay), then
    /// calls HideLoadingScreen; the "hide" clip ends with OnHideLoadingScreenComplete.
    /// </summary>
    private static LoadingScreenLogic LoadingScreen(string name)
    {
        // Node without a parent makes the loading screen a scene root rather than a canvas child.
        var screen = Node(name).AddComponent<LoadingScreenLogic>();
        var animator = screen.gameObject.AddComponent<Animator>();
        var show = new AnimationClip { name = "show" };
        // The curve drives ProgressBarValue linearly from 0 at 0 s to 100 at 1 s; at 0.25 s the
        // bar reads 25. LoadingGamePlay fires at 1 s, exactly when the bar hits 100, and
        // HideLoadingScreen follows 0.5 s later.
        show.SetCurve("", typeof(LoadingScreenLogic), "ProgressBarValue", AnimationCurve.Linear(0f, 0f, 1f, 100f));
        show.AddEvent(new AnimationEvent { time = 1f, functionName = "LoadingGamePlay" });
        show.AddEvent(new AnimationEvent { time = 1.5f, functionName = "HideLoadingScreen" });
        animator.AddClip("show", show);
        var hide = new AnimationClip { name = "hide" };
        // The hide clip has no curves, only the completion event at 0.5 s.
        hide.AddEvent(new AnimationEvent { time = 0.5f, functionName = "OnHideLoadingScreenComplete" });
        animator.AddClip("hide", hide);
        // The screen is deactivated after both clips are added, so the animator is complete before
        // anything shows it.
        screen.gameObject.SetActive(false);
        return screen;
    }

    /// <summary>
    /// A UI prefab that holds a T, kept at a Resources path as the project's prefab files are;
    /// setup sets the T's fields before the filler fills the rest.
    /// </summary>
    private static T UiPrefab<T>(string path, Action<T> setup = null) where T : Component
    {
        // The prefab is named after the last path segment, so "MainMenu/Currency" gives
        // "Currency". A path without '/' gives LastIndexOf -1, and Substring(0) keeps the whole
        // string.
        var prefab = Host.NewPrefab(path.Substring(path.LastIndexOf('/') + 1));
        // Adding a RectTransform replaces the plain Transform, so T sits on a UI-shaped object.
        prefab.AddComponent<RectTransform>();
        var component = prefab.AddComponent<T>();
        // setup runs before RegisterPrefab, so the children and dictionaries it creates become
        // part of the registered prefab.
        setup?.Invoke(component);
        Host.RegisterPrefab(path, prefab);
        return component;
    }

    /// <summary>
    /// Four seats of a waiting or room screen, showing flags and leagues from the scene's
    /// dictionaries.
    /// </summary>
    private static T[] Seats<T>(GameObject parent, SpriteDictionary flags, SpriteDictionary leagues, string name = "Seat") where T : Component
    {
        // The default name gives Seat1, Seat2 and so on, while room rows pass "Player" for Player1
        // upward.
        var seats = Row<T>(parent, name, GameConstants.PlayersCount);
        foreach (var seat in seats)
        {
            // Set searches T and then its base types, so these fields can be private or declared
            // on a base class of the seat type.
            Set(seat, "FlagDictionary", flags);
            Set(seat, "LeagueDictionary", leagues);
        }
        return seats;
    }

    /// <summary>
    /// Children name1..nameN, each with a T: the arrays the code indexes.
    /// </summary>
    private static T[] Row<T>(GameObject parent, string name, int count) where T : Component
    {
        // Range starts at 1, so names are 1-based while indexes are 0-based: three BoosterSlots
        // give BoosterSlot1 to BoosterSlot3 at indexes 0 to 2. ToArray builds the objects once; a
        // lazy Select would create new ones on every enumeration.
        return Enumerable.Range(1, count).Select(i => Add<T>(parent, name + i)).ToArray();
    }

    /// <summary>
    /// The Classic, Yard and Negative tabs of one tab group; Classic starts open.
    /// </summary>
    private static void RulesTabs(GameObject parent, out TabSwitcher classic, out TabSwitcher yard, out TabSwitcher negative)
    {
        var group = Add<TabGroup>(parent, "Tabs");
        classic = Add<TabSwitcher>(group.gameObject, "ClassicTab");
        yard = Add<TabSwitcher>(group.gameObject, "YardTab");
        negative = Add<TabSwitcher>(group.gameObject, "NegativeTab");
        // Only Classic is marked open, through its private _isOpen field.
        Set(classic, "_isOpen", true);
    }

    /// <summary>
    /// The sign-up, sign-in and recover panels, hidden until MenuInitiator opens them; sign-up
    /// open as LoginScreenAnimator starts, the valid/invalid marks off until a Validate call.
    /// </summary>
    private static AuthScreen BuildAuthScreen(GameObject canvas, SpriteDictionary flags)
    {
        var authScreen = Add<AuthScreen>(canvas, "AuthScreen");
        var animator = authScreen.gameObject.AddComponent<LoginScreenAnimator>();
        // The animator is added on the auth screen's own object and linked both ways, since the
        // country picker also receives it.
        authScreen.LoginScreenAnimator = animator;

        authScreen.CountryRegistration = CountryPicker(authScreen.gameObject, "CountryRegistration", animator, flags);
        animator.LoginContainer = Panel(authScreen.gameObject, "LoginContainer", false);
        animator.RecoverContainer = Panel(authScreen.gameObject, "RecoverContainer", false);
        // Each mark name must match a field of AuthScreen or one of its bases, or Set throws.
        // Every mark starts as an inactive panel.
        foreach (var mark in new[] { "EmailValid", "EmailInvalid", "NameValid", "NameInvalid", "PasswordValid", "PasswordInvalid" })
        {
            Set(authScreen, mark, Panel(authScreen.gameObject, mark, false).gameObject);
        }

        // The screen is deactivated only after all its children and links are in place.
        authScreen.gameObject.SetActive(false);
        return authScreen;
    }

    /// <summary>
    /// PopupController with one plain popup for each type; a popup shows its Container when open.
    /// </summary>
    private static PopupController BuildPopups(GameObject canvas, PopupType[] types)
    {
        var controller = Add<PopupController>(canvas, "Popups");
        // A fresh list replaces any existing one, and popups keep the order in which they are
        // added.
        controller.popups = new System.Collections.Generic.List<Popup>();
        foreach (var type in types)
        {
            controller.popups.Add(AddPopup<Popup>(controller.gameObject, type));
        }
        return controller;
    }

    private static T AddPopup<T>(GameObject parent, PopupType type) where T : Popup
    {
        // The popup object is named after the enum member, so PopupType.NoCoins becomes "NoCoins",
        // and the private _type field records the type.
        var popup = Add<T>(parent, type.ToString());
        Set(popup, "_type", type);
        // The Container starts inactive, so a popup is closed until something activates it.
        popup.Container = Panel(popup.gameObject, "Container", false);
        return popup;
    }

    private static RectTransform Panel(GameObject parent, string name, bool active)
    {
        var screen = Rect(parent, name);
        screen.gameObject.SetActive(active);
        return screen;
    }

    /// <summary>
    /// The audio containers that AudioManager instantiates: a blank clip for each sound the code
    /// plays.
    /// </summary>
    private static void RegisterAudio()
    {
        // The Sounds container holds 21 sound entries and the Music container holds 2. Each
        // entry's name is the exact string given here, spaces included.
        Host.RegisterPrefab("Audio/Sounds", AudioContainer("Sounds", "balloons", "card drop on ace first",
            "card drop opponent", "card pull on ace", "card put under", "click", "deck center", "deck drop",
            "deck shuffle", "drop card distribution", "drop card main player", "last trick take", "open profile",
            "order panel open", "score list close", "score list open", "take card distribution", "take card other",
            "wave", "gui_window_open", "gui_window_close"));
        Host.RegisterPrefab("Audio/Music", AudioContainer("Music", "main menu music", "game play music"));
    }

    private static GameObject AudioContainer(string name, params string[] sounds)
    {
        var prefab = Host.NewPrefab(name);
        var container = prefab.AddComponent<AudioInfoContainer>();
        // The array matches the name count so that index i pairs a name with its clip. Every entry
        // keeps AudioClipInfo's defaults: volume 1, with loop, solo and priority off.
        container.clips = new AudioClipInfo[sounds.Length];
        for (int i = 0; i < sounds.Length; i++)
        {
            // Each entry's single clip is a new AudioClip that carries only the sound's name.
            var clip = new AudioClip { name = sounds[i] };
            container.clips[i] = new AudioClipInfo { name = sounds[i], clips = new[] { clip } };
        }
        return prefab;
    }

    private static GameObject Node(string name, GameObject parent = null)
    {
        // Every node gets a RectTransform, whether it is a root or a child, which is what the Rect
        // and Background casts rely on.
        var node = new GameObject(name);
        node.AddComponent<RectTransform>();
        if (parent != null)
        {
            // Passing false keeps the node's local position, rotation and scale instead of
            // adjusting them to preserve its world placement.
            node.transform.SetParent(parent.transform, false);
        }
        return node;
    }

    private static T Add<T>(GameObject parent, string name) where T : Component
    {
        return Node(name, parent).AddComponent<T>();
    }

    private static RectTransform Rect(GameObject parent, string name)
    {
        // The cast holds because Node always adds a RectTransform in place of the plain Transform.
        return (RectTransform)Node(name, parent).transform;
    }

    /// <summary>
    /// Sets a private serialized field, as the inspector does.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        // Reflection does not return a base class's private fields through a derived type, so the
        // loop climbs BaseType until a field matches. The first match wins, so a derived field
        // hides a base field of the same name. If no type in the chain has the field, info stays
        // null and SetValue throws, so names must match exactly and the value's type must be
        // assignable.
        var type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }

    /// <summary>
    /// The six codes feed every flag dictionary and every country picker's item list, and the three
    /// medal names feed each achievement dictionary.
    /// </summary>
    private static readonly string[] CountryCodes = { "RUS", "UKR", "BLR", "KAZ", "USA", "DEU" };
    private static readonly string[] MedalCodenames = { "first_game", "first_win", "first_place" };

    /// <summary>
    /// The profile, hall of fame, top 20, shop, settings and their popups in the main menu.
    /// </summary>
    private static void BuildMenuScreens(GameObject canvas, MenuAnimator menuAnimator, PopupController popups, SpriteDictionary flags,
        SpriteDictionary leagues)
    {
        // The achievement prefab and its description panel are built once and shared by the own
        // profile and OtherUserProfile.
        var achivment = AchivmentPrefab();

        var description = BuildAchivmentDescription(canvas);
        // The profile is built before the popups, because ProfileSettings and Boosters take it as
        // an argument.
        var profile = BuildUserProfile(menuAnimator.UserProfile.gameObject, flags, leagues, achivment, description);
        BuildHome(menuAnimator.Home.gameObject);
        BuildBlur(canvas);

        menuAnimator.HallOfFame = Panel(canvas, "HallOfFame", false);
        BuildHallOfFame(menuAnimator.HallOfFame.gameObject);
        menuAnimator.Top20 = Panel(canvas, "Top20", false);
        BuildTop20(menuAnimator.Top20.gameObject);
        // RoomsBlackout is a plain Image under the canvas that starts hidden.
        menuAnimator.RoomsBlackout = Add<Image>(canvas, "RoomsBlackout");
        menuAnimator.RoomsBlackout.gameObject.SetActive(false);

        // Both blackout animators are children of the popup controller, each with its own hidden
        // Image.
        popups.black1Animator = BlackoutOf(popups.gameObject, "Blackout1");
        popups.black2Animator = BlackoutOf(popups.gameObject, "Blackout2");
        popups.popups.Add(BuildProfileSettings(popups.gameObject, profile, flags, leagues));
        popups.popups.Add(BuildBoosters(popups.gameObject, profile));
        popups.popups.Add(BuildTablesAndDecks(popups.gameObject));
        popups.popups.Add(BuildShop(popups.gameObject));
        popups.popups.Add(BuildOtherUserProfile(popups.gameObject, flags, leagues, achivment, description));
    }

    private static UserProfileMenu BuildUserProfile(GameObject screen, SpriteDictionary flags, SpriteDictionary leagues,
        GameObject achivment, AchivmentDescription description)
    {
        // ProfileMover's Container is the profile screen's own RectTransform.
        var mover = screen.AddComponent<ProfileMover>();
        mover.Container = (RectTransform)screen.transform;
        var profile = screen.AddComponent<UserProfileMenu>();
        profile.Avatar = Add<SpriteNormalizer>(screen, "Avatar");
        profile.FlagsDict = flags;
        profile.LeaguesDict = leagues;
        profile.AchivmentPrefab = achivment;
        profile.AchivmentDescription = description;
        profile.PromoSeries = PromoSeriesOf(screen, "PromoSeries");
        // Row makes three booster icon Images, BoosterSlot1 to BoosterSlot3.
        profile.BoosterIcons = Row<Image>(screen, "BoosterSlot", 3);
        PointsViews(profile, screen);
        profile.CoinsMini = Add<TextMeshProUGUI>(screen, "CoinsMini");
        profile.ChipsMini = Add<TextMeshProUGUI>(screen, "ChipsMini");
        // The Currency prefab is registered at "MainMenu/Currency", and its GameObject is shared
        // by both recharge buttons.
        var coin = UiPrefab<Image>("MainMenu/Currency").gameObject;
        profile.RechargeCoinsButton = RechargeOf(screen, "RechargeCoinsButton", profile, coin);
        profile.RechargeChipsButton = RechargeOf(screen, "RechargeChipsButton", profile, coin);
        PopupButton(screen, "ProfileSettingsButton", PopupType.Profile);
        PopupButton(screen, "BoostersButton", PopupType.VirtualProductInfo);
        return profile;
    }

    /// <summary>
    /// A profile card's points change (PointsChange and its background under PointsChangeGO) and
    /// division bar (OldProgress, NewProgress and Division under Progress), set by field name.
    /// </summary>
    private static void PointsViews(Component card, GameObject parent)
    {
        // Setting fields by name lets one helper serve both UserProfileMenu and OtherUserProfile,
        // provided each declares fields with these exact names.
        var change = Node("PointsChangeGO", parent);
        Set(card, "PointsChangeGO", change);
        Set(card, "PointsChange", Add<TextMeshProUGUI>(change, "PointsChange"));
        Set(card, "PointsChangeBackground", Add<Image>(change, "PointsChangeBackground"));
        var progress = Rect(parent, "Progress");
        // Progress is 420 by 20 UI units, and OldProgress and NewProgress are its children.
        progress.sizeDelta = new Vector2(420f, 20f);
        Set(card, "Progress", progress);
        Set(card, "OldProgress", Rect(progress.gameObject, "OldProgress"));
        Set(card, "NewProgress", Rect(progress.gameObject, "NewProgress"));
        Set(card, "Division", Add<TextMeshProUGUI>(progress.gameObject, "Division"));
    }

    private static RechargeButton RechargeOf(GameObject parent, string name, UserProfileMenu profile, GameObject coin)
    {
        var button = Add<RechargeButton>(parent, name);
        button.ProfileCoinsLabel = profile.CoinsMini;
        button.ProfileChipsLabel = profile.ChipsMini;
        button.Container = Panel(button.gameObject, "Container", false).gameObject;
        button.RefillLabel = Add<TextMeshProUGUI>(button.Container, "RefillLabel");
        button.Timer = Add<TimerTranslated>(button.Container, "Timer");
        // The format uses arguments 0, 2 and 4 and skips 1 and 3, so arguments (1, x, 5, y, 9)
        // render as "01:05:09".
        button.Timer.TextFromat = "{0:00}:{2:00}:{4:00}";
        button.CurrencyPrefab = coin;
        return button;
    }

    /// <summary>
    /// The home screen: sound switches, audio and quality settings, the support e-mail and the
    /// shop and tables buttons.
    /// </summary>
    private static void BuildHome(GameObject home)
    {
        // The two SoundsOnOff switches get no fields here.
        Add<SoundsOnOff>(home, "MusicOnOff");
        Add<SoundsOnOff>(home, "SoundsOnOff");
        var settings = Node("Settings", home);
        var audio = settings.AddComponent<AudioSetSettings>();
        audio.MusicSlider = Add<Slider>(settings, "MusicSlider");
        audio.SoundSlider = Add<Slider>(settings, "SoundSlider");
        // The listeners drop the slider's value and call SetMusicVolume or SetSoundVolume on every
        // change.
        audio.MusicSlider.onValueChanged.AddListener(value => audio.SetMusicVolume());
        audio.SoundSlider.onValueChanged.AddListener(value => audio.SetSoundVolume());
        var quality = Add<SetQualityIndex>(settings, "Quality");
        quality.OnButton = Add<Button>(quality.gameObject, "OnButton");
        quality.OffButton = Add<Button>(quality.gameObject, "OffButton");
        Add<SendEmail>(settings, "Support");
        PopupButton(home, "ShopButton", PopupType.Shop);
        PopupButton(home, "TablesButton", PopupType.ProductInfo);
    }

    /// <summary>
    /// The blur behind windows: the translucent layer (BlurGO) at high quality, a black overlay
    /// otherwise; both hidden until EnableBlur.
    /// </summary>
    private static void BuildBlur(GameObject canvas)
    {
        var blur = Add<BlurHelper>(canvas, "Blur");
        // BlurGO and BlackoutImage are both created hidden under the Blur object.
        blur.BlurGO = Panel(blur.gameObject, "BlurGO", false).gameObject;
        blur.BlackoutImage = Add<Image>(blur.gameObject, "BlackoutImage");
        blur.BlackoutImage.gameObject.SetActive(false);
    }

    private static BlackoutAnimator BlackoutOf(GameObject parent, string name)
    {
        var blackout = Add<BlackoutAnimator>(parent, name);
        blackout.Blackout = Add<Image>(blackout.gameObject, "Blackout");
        blackout.Blackout.gameObject.SetActive(false);
        return blackout;
    }

    private static AchivmentDescription BuildAchivmentDescription(GameObject canvas)
    {
        var description = Add<AchivmentDescription>(canvas, "AchivmentDescription");
        // The description keeps its own Medals dictionary of three sprites, separate from the one
        // each achievement view builds.
        description.AchievmentsDict = Sprites(description.gameObject, "Medals", MedalCodenames);
        // The cast holds because Add builds the Image on a Node, which has a RectTransform.
        description.Background = (RectTransform)Add<Image>(description.gameObject, "Background").transform;
        description.Panel = Panel(description.gameObject, "Panel", true);
        description.ImgAchievment = Add<Image>(description.Panel.gameObject, "ImgAchievment");
        description.LblName = Add<TextMeshProUGUI>(description.Panel.gameObject, "LblName");
        description.LblDescription = Add<TextMeshProUGUI>(description.Panel.gameObject, "LblDescription");
        description.LblCount = Add<TextMeshProUGUI>(description.Panel.gameObject, "LblCount");
        // Panel is created active, so its labels are added under an active object, and then both
        // Background and Panel are hidden together.
        description.Background.gameObject.SetActive(false);
        description.Panel.gameObject.SetActive(false);
        return description;
    }

    private static void BuildHallOfFame(GameObject screen)
    {
        var hall = screen.AddComponent<HallOfFameScreen>();
        // There is one mark per JLeague name in enum order, "League newbie" through "League
        // master", six in all, so index i matches league value i.
        hall.LeagueMarks = Enum.GetNames(typeof(JLeague)).Select(name => Node("League " + name, screen)).ToArray();
        // Both prefabs come from the same builder and differ only in name and Resources path.
        hall.HallOfFameItemPrefab = HallOfFameItemPrefab("HallOfFameItem");
        hall.MainHallOfFameItemPrefab = HallOfFameItemPrefab("MainHallOfFameItem");
    }

    private static GameObject HallOfFameItemPrefab(string name)
    {
        return UiPrefab<HallOfFameItemView>("MainMenu/" + name, item =>
        {
            // Each hall of fame item prefab gets its own six-flag dictionary instead of the
            // scene's, because the dictionary becomes part of the prefab.
            item.FlagsDict = Sprites(item.gameObject, "Flags", CountryCodes);
            item.PromoSeriesView = PromoSeriesOf(item.gameObject, "PromoSeriesView");
        }).gameObject;
    }

    private static void BuildTop20(GameObject screen)
    {
        var top = screen.AddComponent<Top20Screen>();
        top.Top20ItemPrefab = Top20ItemPrefab("Top20Item");
        top.Rich20ItemPrefab = Top20ItemPrefab("Rich20Item");
    }

    private static GameObject Top20ItemPrefab(string name)
    {
        return UiPrefab<Top20ItemView>("MainMenu/" + name, item =>
        {
            item.FlagsDict = Sprites(item.gameObject, "Flags", CountryCodes);
            // Each Top20 item prefab also carries its own flag and twelve-sprite league
            // dictionaries.
            item.LeaguesDict = Sprites(item.gameObject, "Leagues", LeagueSpriteNames());
        }).gameObject;
    }

    private static GameObject AchivmentPrefab()
    {
        return UiPrefab<AchivmentView>("MainMenu/Achivment", view =>
        {
            // The Image goes on the view's own object, not on a child.
            view.Achivment = view.gameObject.AddComponent<Image>();
            view.AchivmentsDict = Sprites(view.gameObject, "Medals", MedalCodenames);
        }).gameObject;
    }

    /// <summary>
    /// Country and avatar settings; the country list (ListRoot) slides in through its own
    /// LoginScreenAnimator. The picker shares the settings' CountryImage and sits beside the
    /// Container, so its Start (the default flag) runs at scene load, before the settings show the
    /// user's.
    /// </summary>
    private static Popup BuildProfileSettings(GameObject parent, UserProfileMenu profile, SpriteDictionary flags, SpriteDictionary leagues)
    {
        var popup = AddPopup<Popup>(parent, PopupType.Profile);
        var settings = Add<SetProfileSettings>(popup.Container.gameObject, "ProfileSettings");
        settings.UserProfile = profile;
        settings.FlagsDictionary = flags;
        settings.LeaguesDict = leagues;
        // The picker's LoginScreenAnimator is a new one on the settings object, separate from the
        // auth screen's. The chained assignment makes the picker and the settings share one
        // CountryImage.
        var country = CountryPicker(popup.gameObject, "ChooseCountry", settings.gameObject.AddComponent<LoginScreenAnimator>(), flags);
        country.CountryImage = settings.CountryImage = Add<Image>(settings.gameObject, "CountryImage");
        settings.ChooseCountry = country;
        return popup;
    }

    /// <summary>
    /// A country picker: its list (ListRoot) with an item for each country, hidden until the
    /// animator slides it in.
    /// </summary>
    private static ChooseCountry CountryPicker(GameObject parent, string name, LoginScreenAnimator animator, SpriteDictionary flags)
    {
        var country = Add<ChooseCountry>(parent, name);
        country.FlagsDictionary = flags;
        country.LoginScreenAnimator = animator;
        country.ListRoot = Panel(country.gameObject, "ListRoot", false);
        // The animator receives the list root, so the picker and its animator reference each
        // other.
        animator.ChooseCountry = country.ListRoot;
        foreach (var code in CountryCodes)
        {
            // There is one item per country code, named by the code, and each item points back to
            // its picker.
            var item = Add<ChooseCountyItem>(country.ListRoot.gameObject, code);
            item.ChooseCountry = country;
            item.CountryCode = code;
        }
        return country;
    }

    /// <summary>
    /// The boosters popup: a cell for each booster of Settings.json and three slot tabs, slot 1
    /// open.
    /// </summary>
    private static Popup BuildBoosters(GameObject parent, UserProfileMenu profile)
    {
        var popup = AddPopup<Popup>(parent, PopupType.VirtualProductInfo);
        var control = Add<BoostersControl>(popup.Container.gameObject, "Boosters");
        control.UserProfile = profile;
        // The boosters come from Singleton<Managers>.Instance.Settings when the scene builds, so
        // Settings must already be loaded. An empty Boosters list gives no cells.
        control.BoosterViews = ProductViews(control.gameObject, Singleton<Managers>.Instance.Settings.Boosters);
        var group = Add<TabGroup>(control.gameObject, "Slots");
        control.Switchers = new TabSwitcher[3];
        control.TabsIcons = new Image[3];
        control.LockScreens = new GameObject[3];
        // Index i gets Slot(i+1) with its Icon and Lock children. Each switcher gets the group
        // explicitly, and the three arrays stay aligned by index.
        for (int i = 0; i < 3; i++)
        {
            control.Switchers[i] = Add<TabSwitcher>(group.gameObject, "Slot" + (i + 1));
            control.Switchers[i].TabGroup = group;
            control.TabsIcons[i] = Add<Image>(control.Switchers[i].gameObject, "Icon");
            control.LockScreens[i] = Node("Lock", control.Switchers[i].gameObject);
        }
        // Slot 1, at index 0, is the only slot marked open.
        Set(control.Switchers[0], "_isOpen", true);
        return popup;
    }

    private static Popup BuildTablesAndDecks(GameObject parent)
    {
        var popup = AddPopup<Popup>(parent, PopupType.ProductInfo);
        var settings = Singleton<Managers>.Instance.Settings;
        var tables = Add<TableControl>(popup.Container.gameObject, "Tables");
        // Tables and decks each get their own list of views built from the matching Settings list.
        tables.items = ProductViews(tables.gameObject, settings.Tables);
        var decks = Add<DecksControl>(popup.Container.gameObject, "Decks");
        decks.items = ProductViews(decks.gameObject, settings.Decks);
        return popup;
    }

    private static List<VirtualProductView> ProductViews(GameObject parent, List<VirtualProduct> products)
    {
        var views = new List<VirtualProductView>();
        foreach (var product in products)
        {
            // Each view is named by the product's Codename, and its five state objects all start
            // hidden.
            var view = Add<VirtualProductView>(parent, product.Codename);
            view.Codename = product.Codename;
            view.BuyButton = Panel(view.gameObject, "BuyButton", false).gameObject;
            view.InstallButton = Panel(view.gameObject, "InstallButton", false).gameObject;
            view.InstalledLabel = Panel(view.gameObject, "InstalledLabel", false).gameObject;
            view.UnavailableLabel = Panel(view.gameObject, "UnavailableLabel", false).gameObject;
            view.PriceLabel = Panel(view.gameObject, "PriceLabel", false).gameObject;
            views.Add(view);
        }
        return views;
    }

    /// <summary>
    /// The real-money shop: tabs Coins (0), Chips (1) and Profile (2) with a PurchaseItem for each
    /// store product the client registers.
    /// </summary>
    private static Popup BuildShop(GameObject parent)
    {
        var shop = AddPopup<PopupShop>(parent, PopupType.Shop);
        shop.TabGroup = shop.gameObject.AddComponent<TabGroup>();
        // The ids are built as "coins_pack_0" + i, so 1 to 6 give coins_pack_01 to coins_pack_06.
        // The tab order Coins, Chips, Profile fixes indexes 0, 1 and 2.
        var tabs = new[]
        {
            ShopTab(shop, "Coins", Enumerable.Range(1, 6).Select(i => "coins_pack_0" + i)),
            ShopTab(shop, "Chips", Enumerable.Range(1, 6).Select(i => "chips_pack_0" + i)),
            ShopTab(shop, "Profile", new[] { "full_version", "premium_profile", "vip_profile", "club_profile", "coffee_cup" })
        };
        // Index 2 is the Profile tab, and Content[0] is its only content node, which also gets a
        // ProfileGroupControl.
        tabs[2].Content[0].AddComponent<ProfileGroupControl>();
        // Coins, at index 0, is the tab marked open.
        Set(tabs[0], "_isOpen", true);
        shop.TabSwitchers = tabs;
        return shop;
    }

    private static TabSwitcher ShopTab(PopupShop shop, string name, IEnumerable<string> products)
    {
        // The tab and its content node are siblings under the shop's Container, and the content
        // list holds that single node.
        var tab = Add<TabSwitcher>(shop.Container.gameObject, name + "Tab");
        tab.TabGroup = shop.TabGroup;
        var content = Node(name, shop.Container.gameObject);
        tab.Content = new List<GameObject> { content };
        foreach (var id in products)
        {
            // Each PurchaseItem is named by its product id and stores the same id.
            Add<PurchaseItem>(content, id).ProductId = id;
        }
        return tab;
    }

    /// <summary>
    /// The other player's profile popup of both scenes, every view under its Container: the points
    /// views nested as on the own card, the arrow in its container, each other view named after its
    /// field. Its Avatar is not the scene's only one (the own card and the seats build theirs), so
    /// the filler gives no other avatar field this one.
    /// </summary>
    private static Popup BuildOtherUserProfile(GameObject parent, SpriteDictionary flags, SpriteDictionary leagues, GameObject achivment,
        AchivmentDescription description)
    {
        var popup = AddPopup<OtherUserProfile>(parent, PopupType.OtherUserProfile);
        var content = popup.Container.gameObject;
        popup.FlagsDict = flags;
        popup.LeaguesDict = leagues;
        popup.AchivmentPrefab = achivment;
        popup.AchivmentDescription = description;
        popup.PromoSeries = PromoSeriesOf(content, "PromoSeries");
        popup.BoosterIcons = Row<Image>(content, "BoosterSlot", 3);
        PointsViews(popup, content);
        popup.ProfileArrowContainer = Node("ProfileArrowContainer", content);
        popup.ProfileArrow = Rect(popup.ProfileArrowContainer, "ProfileArrow");
        // GetFields without flags returns only public fields. Fields already assigned above are
        // non-null and keep their values, and only GameObject or Component fields are filled.
        foreach (var field in typeof(OtherUserProfile).GetFields())
        {
            var type = field.FieldType;
            if (field.GetValue(popup) == null && (type == typeof(GameObject) || typeof(Component).IsAssignableFrom(type)))
            {
                var view = Node(field.Name, content);
                // A GameObject field gets the new node itself and a RectTransform field gets the
                // node's transform. Any other Component type is added to the node, so a field Foo
                // of type Image becomes a child "Foo" with an Image.
                field.SetValue(popup, type == typeof(GameObject) ? view : type == typeof(RectTransform) ? view.transform : view.AddComponent(type));
            }
        }
        return popup;
    }

    /// <summary>
    /// A promo series view: five marks of the league series and three of the division series.
    /// </summary>
    private static PromoSeriesView PromoSeriesOf(GameObject parent, string name)
    {
        var view = Add<PromoSeriesView>(parent, name);
        view.PromoLegion = Node("PromoLegion", view.gameObject);
        view.PromoDivision = Node("PromoDivision", view.gameObject);
        // League marks are Win1 to Win5, Loose1 to Loose5 and Next1 to Next5 under PromoLegion.
        // Division marks reuse the same names, 1 to 3, under PromoDivision.
        view.WinsLegion = MarksOf(view.PromoLegion, "Win", 5);
        view.LoosesLegion = MarksOf(view.PromoLegion, "Loose", 5);
        view.NextLegion = MarksOf(view.PromoLegion, "Next", 5);
        view.WinsDivision = MarksOf(view.PromoDivision, "Win", 3);
        view.LoosesDivision = MarksOf(view.PromoDivision, "Loose", 3);
        view.NextDivision = MarksOf(view.PromoDivision, "Next", 3);
        return view;
    }

    private static GameObject[] MarksOf(GameObject parent, string name, int count, bool active = false)
    {
        // Marks start inactive by default, and every caller here uses that default.
        return Enumerable.Range(1, count).Select(i => Panel(parent, name + i, active).gameObject).ToArray();
    }

    private static void PopupButton(GameObject parent, string name, PopupType type)
    {
        // Each PopupShow button stores the popup type it stands for.
        Add<PopupShow>(parent, name).type = type;
    }

    /// <summary>
    /// A SpriteDictionary holding a blank sprite for each name.
    /// </summary>
    private static SpriteDictionary Sprites(GameObject parent, string name, IEnumerable<string> names)
    {
        var dictionary = Add<SpriteDictionary>(parent, name);
        // _allSprites keeps the order of names, so sprite i is built for name i.
        Set(dictionary, "_allSprites", names.Select(BlankSprite).ToArray());
        return dictionary;
    }

    private static Sprite BlankSprite(string name)
    {
        // Each sprite uses a 64 by 64 texture with a centred pivot. The name is set on the
        // texture, and the Sprite object's own name is left as Sprite.Create makes it.
        return Sprite.Create(new Texture2D(64, 64) { name = name }, new Rect(0, 0, 64, 64), new Vector2(0.5f, 0.5f));
    }

    private static IEnumerable<string> LeagueSpriteNames()
    {
        // Every league contributes a frame name and then a mark name, such as "league frame
        // newbie" and "league mark newbie", for twelve names in enum order.
        return Enum.GetNames(typeof(JLeague)).SelectMany(league => new[] { "league frame " + league, "league mark " + league });
    }

    /// <summary>
    /// The developer tools beside the menu: the debug button bar, the API test panel, the debug
    /// rooms and the online mark.
    /// </summary>
    private static void BuildDebugTools(GameObject canvas, SpriteDictionary flags, SpriteDictionary leagues)
    {
        var apiTest = Add<ApiTestHttp>(canvas, "ApiTestHttp");
        // Screen is the panel's own object, and the Close button and the ApiTest button call
        // apiTest.SetActive with false and true.
        apiTest.Screen = apiTest.gameObject;
        apiTest.Rooms = BuildDebugRooms(canvas, flags, leagues);
        Add<Button>(apiTest.gameObject, "Close").onClick.AddListener(() => apiTest.SetActive(false));
        apiTest.gameObject.SetActive(false);

        // DebugMode's button bar lives in its Container child, which holds the ApiTest button.
        var debugMode = Add<DebugModeControl>(canvas, "DebugMode");
        debugMode.Container = Node("Container", debugMode.gameObject);
        Add<Button>(debugMode.Container, "ApiTest").onClick.AddListener(() => apiTest.SetActive(true));

        // MarkOnline is a scene root, not a child of the canvas.
        Node("MarkOnline").AddComponent<MarkOnline>();
    }

    /// <summary>
    /// The Rooms panel: RoomList with its row template, and RoomWaiting, which a joined row opens.
    /// </summary>
    private static GameObject BuildDebugRooms(GameObject canvas, SpriteDictionary flags, SpriteDictionary leagues)
    {
        var rooms = Panel(canvas, "Rooms", false).gameObject;
        // RoomWaiting is built before the list, so the row template can point at its object, and
        // it starts hidden.
        var waiting = Add<RoomWaiting>(rooms, "RoomWaiting");
        waiting.UserItemViews = Seats<WaitingItem>(waiting.gameObject, flags, leagues);
        waiting.gameObject.SetActive(false);

        var list = Add<RoomList>(rooms, "RoomList");
        list.RoomListTransform = Rect(list.gameObject, "List");
        // The row template is deactivated and given as RoomItemPrefab. It stays an inactive child
        // of RoomList, beside the List transform.
        var row = Add<RoomListItemView>(list.gameObject, "RoomItem");
        row.RoomView = waiting.gameObject;
        row.gameObject.SetActive(false);
        list.RoomItemPrefab = row.gameObject;
        return rooms;
    }
}
