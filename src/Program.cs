using System;
using System.Reflection;
using UnityEngine;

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
        Register();
        Host.Run("launch");
    }

    public static void Register()
    {
        Host.RegisterScene("launch", BuildLaunch);
        Host.RegisterScene("main menu", BuildMainMenu);
        RegisterGamePlay();
        RegisterAudio();
    }

    private static void BuildLaunch()
    {
        Node("Launch").AddComponent<LaunchScreen>();
    }

    private static void BuildMainMenu()
    {
        var canvas = Node("Canvas");
        var menuAnimator = canvas.AddComponent<MenuAnimator>();
        menuAnimator.SplashScreen = Panel(canvas, "SplashScreen", false);
        menuAnimator.UserProfile = Panel(canvas, "UserProfile", true);
        menuAnimator.Home = Panel(canvas, "Home", true);

        var initiator = canvas.AddComponent<MenuInitiator>();
        initiator.MenuAnimator = menuAnimator;
        initiator.AuthScreen = BuildAuthScreen(canvas).gameObject;

        var popups = BuildPopups(canvas, new[] { PopupType.LoginError01, PopupType.LoginError02, PopupType.LoginError03,
            PopupType.PasswordReset, PopupType.PasswordResetError01 });

        BuildMenuScreens(canvas, menuAnimator, popups);
        BuildGameMenus(canvas, menuAnimator, popups);
        BuildDebugTools(canvas);
    }

    /// <summary>
    /// The rating game, rooms, resume and loading screens of the main menu.
    /// </summary>
    private static void BuildGameMenus(GameObject canvas, MenuAnimator menuAnimator, PopupController popups)
    {
        canvas.AddComponent<MenuWebInterface>();
        var loadingScreen = LoadingScreen("LoadingScreen");
        var loadingScreenWithoutLoading = LoadingScreen("LoadingScreenWithoutLoading");

        menuAnimator.SelectGame = Panel(canvas, "SelectGame", false);
        var selectGame = menuAnimator.SelectGame.gameObject.AddComponent<SelectGameView>();
        selectGame.RatingGameRecover = Add<RecoverGameButton>(selectGame.gameObject, "RatingGameRecover");
        selectGame.RoomGameRecover = Add<RecoverGameButton>(selectGame.gameObject, "RoomGameRecover");
        selectGame.RatingGameRecover.LoadingScreenWithoutLoading = loadingScreenWithoutLoading;
        selectGame.RoomGameRecover.LoadingScreenWithoutLoading = loadingScreenWithoutLoading;
        selectGame.gameObject.AddComponent<RoomMenu>();
        var ratingGameStart = selectGame.gameObject.AddComponent<RatingGameStart>();
        ratingGameStart.СrutchPrepareGameButton = Panel(selectGame.gameObject, "PrepareGameButton", false).gameObject;
        ratingGameStart.СrutchPrepareShortGameButton = Panel(selectGame.gameObject, "PrepareShortGameButton", false).gameObject;

        menuAnimator.PrepareGame = Panel(canvas, "PrepareGame", false);
        var waiting = menuAnimator.PrepareGame.gameObject.AddComponent<RatingGameWaiting>();
        waiting.LoadingScreen = loadingScreen;
        waiting.LoadingScreenWithoutLoading = loadingScreenWithoutLoading;
        waiting.UserItemViews = Seats<WaitingItem>(waiting.gameObject, "Seat");

        menuAnimator.RoomsWaiting = Panel(canvas, "RoomsWaiting", false);
        var roomView = menuAnimator.RoomsWaiting.gameObject.AddComponent<RoomView>();
        roomView.LoadingScreenWithoutLoading = loadingScreenWithoutLoading;
        roomView.RoomViewItems = Seats<RoomViewItem>(roomView.gameObject, "Seat");

        menuAnimator.RoomsList = Panel(canvas, "RoomsList", false);
        var roomJoin = menuAnimator.RoomsList.gameObject.AddComponent<RoomJoin>();
        RulesTabs(roomJoin.gameObject, out roomJoin.ClassicTab, out roomJoin.YardTab, out roomJoin.NegativeTab);
        var roomItem = Add<RoomJoinItem>(roomJoin.gameObject, "RoomItem");
        roomItem.Players = Seats<UserItemAvatarView>(roomItem.gameObject, "Player");
        roomItem.gameObject.SetActive(false);
        roomJoin.RoomPrefab = roomItem.gameObject;

        menuAnimator.RoomsCreate = Panel(canvas, "RoomsCreate", false);
        var roomPrepare = menuAnimator.RoomsCreate.gameObject.AddComponent<RoomPrepare>();
        RulesTabs(roomPrepare.gameObject, out roomPrepare.ClassicTab, out roomPrepare.YardTab, out roomPrepare.NegativeTab);

        popups.popups.Add(AddPopup<PopupJoinRoom>(popups.gameObject, PopupType.JoinRoom));
        popups.popups.Add(AddPopup<Popup>(popups.gameObject, PopupType.NoCoins));
    }

    /// <summary>
    /// A loading screen: a root object that survives the scene change, hidden until LounchLoading;
    /// its Animator's "show" clip ends with the LoadingGamePlay event.
    /// </summary>
    private static LoadingScreenLogic LoadingScreen(string name)
    {
        var screen = Node(name).AddComponent<LoadingScreenLogic>();
        var animator = screen.gameObject.AddComponent<Animator>();
        var show = new AnimationClip { name = "show", length = 1f };
        show.AddEvent(new AnimationEvent { time = 1f, functionName = "LoadingGamePlay" });
        animator.AddClip("show", show);
        screen.gameObject.SetActive(false);
        return screen;
    }

    private static T[] Seats<T>(GameObject parent, string name) where T : Component
    {
        var seats = new T[4];
        for (int i = 0; i < seats.Length; i++)
        {
            seats[i] = Add<T>(parent, name + (i + 1));
        }
        return seats;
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
        Set(classic, "_isOpen", true);
    }

    /// <summary>
    /// The sign-up, sign-in and recover panels, hidden until MenuInitiator opens them.
    /// </summary>
    private static AuthScreen BuildAuthScreen(GameObject canvas)
    {
        var authScreen = Add<AuthScreen>(canvas, "AuthScreen");
        var animator = authScreen.gameObject.AddComponent<LoginScreenAnimator>();
        authScreen.LoginScreenAnimator = animator;

        var country = Add<ChooseCountry>(authScreen.gameObject, "CountryRegistration");
        country.LoginScreenAnimator = animator;
        country.ListRoot = Rect(country.gameObject, "ListRoot");
        foreach (var code in new[] { "RUS", "UKR", "BLR", "KAZ", "USA", "DEU" })
        {
            var item = Add<ChooseCountyItem>(country.ListRoot.gameObject, code);
            item.ChooseCountry = country;
            item.CountryCode = code;
        }
        authScreen.CountryRegistration = country;
        animator.ChooseCountry = country.ListRoot;
        country.ListRoot.gameObject.SetActive(false);

        authScreen.gameObject.SetActive(false);
        return authScreen;
    }

    /// <summary>
    /// PopupController with one plain popup for each type; a popup shows its Container when open.
    /// </summary>
    private static PopupController BuildPopups(GameObject canvas, PopupType[] types)
    {
        var controller = Add<PopupController>(canvas, "Popups");
        controller.popups = new System.Collections.Generic.List<Popup>();
        foreach (var type in types)
        {
            controller.popups.Add(AddPopup<Popup>(controller.gameObject, type));
        }
        return controller;
    }

    private static T AddPopup<T>(GameObject parent, PopupType type) where T : Popup
    {
        var popup = Add<T>(parent, type.ToString());
        Set(popup, "_type", type);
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
        container.clips = new AudioClipInfo[sounds.Length];
        for (int i = 0; i < sounds.Length; i++)
        {
            var clip = new AudioClip { name = sounds[i] };
            container.clips[i] = new AudioClipInfo { name = sounds[i], clips = new[] { clip } };
        }
        return prefab;
    }

    private static GameObject Node(string name, GameObject parent = null)
    {
        var node = new GameObject(name);
        node.AddComponent<RectTransform>();
        if (parent != null)
        {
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
        return (RectTransform)Node(name, parent).transform;
    }

    /// <summary>
    /// Sets a private serialized field, as the inspector does.
    /// </summary>
    private static void Set(object target, string field, object value)
    {
        var type = target.GetType();
        FieldInfo info = null;
        while (info == null && type != null)
        {
            info = type.GetField(field, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
            type = type.BaseType;
        }
        info.SetValue(target, value);
    }
}
