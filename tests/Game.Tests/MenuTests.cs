/*
 * Exercises the main-menu screens for a user signed in against the test server. SignIn adds a user
 * to the server's Store, lets the test shape it first, and then logs in through the auth screen.
 * The Find, Get, Text and Active helpers resolve slash paths from a root found by name, so they
 * also reach inactive children. Each test sends messages to objects by path through Host and reads
 * their state back, sometimes changing Store users under its lock along the way.
 */
using System;
using System.IO;
using StandInServer;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The main menu as a signed-in user sees it: the profile card, recharge, profile settings, hall of
/// fame, top 20, settings and popups.
/// </summary>
public class MenuTests
{
    /// <summary>
    /// Path of the profile card, used as the prefix for most lookups below.
    /// </summary>
    private const string Profile = "Canvas/UserProfile";

    /// <summary>
    /// Adds a user to the server, lets the test shape it, and signs it in through the auth screen.
    /// </summary>
    internal static User SignIn(GameRun run, Action<User> setup = null)
    {
        var store = Store.Instance;
        User user;
        // The user is built, shaped and added inside one lock, so the server never sees it half
        // set.
        lock (store.Lock)
        {
            // Every user made here has the same email and password, and the login steps below type
            // exactly these.
            user = new User { Id = store.NewId("u"), Email = "ann@mail.example", Password = "secret123", ScreenName = "Ann" };
            setup?.Invoke(user);
            store.Users.Add(user);
        }
        run.Start();
        run.Until(() => Find("Canvas/AuthScreen") != null && Find("Canvas/AuthScreen").activeInHierarchy);
        Host.Execute("type Canvas/AuthScreen/EmailLoginInput ann@mail.example");
        Host.Execute("type Canvas/AuthScreen/PasswordLoginInput secret123");
        Host.Execute("send Canvas/AuthScreen Login");
        // Login counts as done once the coins label has text and the splash is inactive. Another
        // half second of frames runs before returning.
        run.Until(() => Text(Profile + "/CoinsMini") != "" && !Find("Canvas/SplashScreen").activeSelf);
        Host.RunFor(0.5f);
        return user;
    }

    internal static GameObject Find(string path)
    {
        // Splits the path into at most two parts. The root must be active, since GameObject.Find
        // only sees active objects, but Transform.Find then reaches inactive children below it.
        // For example, "Canvas/Home/Settings" finds "Canvas" and then "Home/Settings". A missing
        // root or child gives null.
        var parts = path.Split('/', 2);
        var root = GameObject.Find(parts[0]);
        return root == null || parts.Length == 1 ? root : root.transform.Find(parts[1])?.gameObject;
    }

    /// <summary>
    /// Throws if the path is missing, because Find returns null.
    /// </summary>
    internal static T Get<T>(string path) where T : Component => Find(path).GetComponent<T>();

    internal static string Text(string path) => Get<TextMeshProUGUI>(path).text;

    /// <summary>
    /// Returns false for a missing path instead of throwing. activeInHierarchy also needs every
    /// parent to be active.
    /// </summary>
    internal static bool Active(string path) => Find(path) != null && Find(path).activeInHierarchy;

    [Fact]
    public void ProfileCardShowsRatingMedalsAndDivisionAndSlidesToHallOfFameAndTop20()
    {
        using var run = new GameRun();
        SignIn(run, user =>
        {
            user.Points = 1512;
            user.PointsChange = 12;
            user.Medals.Add(new Medal { Codename = "first_win", MedalSize = 2 });
        });

        Assert.Equal(("Ann", "1512", "+12"), (Text(Profile + "/ScreenNameMini"), Text(Profile + "/Points"), Text(Profile + "/PointsChangeGO/PointsChange")));
        Assert.Equal("league mark newbie", Get<Image>(Profile + "/LeagueMark").sprite.name);
        var rating = GameRun.Managers.Preferences.UserRating;
        // The division bar spans 400 units across the division's point range. The gap between the
        // new and old bar widths must therefore be the +12 change times that scale. For example, a
        // 100-point range gives a scale of 4 and a gap of 48.
        float scale = 400f / (rating.DivisionMax - rating.DivisionMin);
        float bars = Get<RectTransform>(Profile + "/Progress/NewProgress").sizeDelta.x - Get<RectTransform>(Profile + "/Progress/OldProgress").sizeDelta.x;
        Assert.Equal(12 * scale, bars, 2);
        Assert.False(Active(Profile + "/PromoSeries"));

        // MedalSize 2 is shown in the description panel as the count "2 раз".
        Host.Execute("send " + Profile + "/AchivmentsProfileRoot/Achivment(Clone) ShowDescription");
        Assert.Equal(("First win", "2 раз"), (Text("Canvas/AchivmentDescription/Panel/LblName"), Text("Canvas/AchivmentDescription/Panel/LblCount")));

        Host.Execute("send Canvas ProfileToHallOfFame");
        run.Until(() => Active("Canvas/HallOfFame/ItemsRoot/MainHallOfFameItem(Clone)"));
        Assert.Equal("Ann", Text("Canvas/HallOfFame/ItemsRoot/MainHallOfFameItem(Clone)/ScreenName"));
        // User u1 is changed under the lock before its profile is opened. With PlaceCounts[2] = 3
        // and an added medal, the popup must show 3 games total and 0% first places.
        lock (Store.Instance.Lock)
        {
            var anna = Store.Instance.FindUser("u1");
            anna.PlaceCounts[2] = 3;
            anna.Medals.Add(new Medal { Codename = "first_win", MedalSize = 1 });
        }
        // The canvas is halved while the popup opens, yet its medal items must still sit at scale
        // one. The scale is restored afterwards.
        GameObject.Find("Canvas").transform.localScale = Vector3.one * 0.5f;
        Host.Execute("send Canvas/HallOfFame/ItemsRoot/HallOfFameItem(Clone) ShowProfile");
        run.Until(() => Text("Canvas/Popups/OtherUserProfile/Container/ScreenNameMini") == "Anna");
        var other = UnityEngine.Object.FindObjectOfType<OtherUserProfile>();
        Assert.Equal(("3", "0%"), (other.GamesTotal.text, other.FirstPlace.text));
        Assert.Equal(Vector3.one, other.AchivmentsGratitudeRoot.GetChild(0).localScale);
        GameObject.Find("Canvas").transform.localScale = Vector3.one;
        Host.RunFor(0.3f);
        Host.Execute("send Canvas/Popups/OtherUserProfile Hide");
        // Hide has finished once only the popup's own Transform is left under it.
        run.Until(() => Find("Canvas/Popups/OtherUserProfile").GetComponentsInChildren<Transform>().Length == 1);
        Host.Execute("send Canvas HallOfFameToProfile");
        run.Until(() => !Find("Canvas/HallOfFame").activeSelf);
        Host.RunFor(0.2f);
        lock (Store.Instance.Lock)
        {
            // Every user's photo is set to the same path before top 20 opens.
            Store.Instance.Users.ForEach(u => u.Photo = "/uploads/none.png");
        }
        Host.Execute("send Canvas MainMenuToTop20");
        // Waits until both lists have an item. Opening top 20 also hides the profile card.
        run.Until(() => Active("Canvas/Top20/Rich20Root/Rich20Item(Clone)") && Active("Canvas/Top20/Top20Root/Top20Item(Clone)"));
        Assert.Equal(("Dina", "GoldSprite"), (Text("Canvas/Top20/Top20Root/Top20Item(Clone)/ScreenName"), Get<Image>("Canvas/Top20/Top20Root/Top20Item(Clone)/Background").sprite.name));
        Assert.False(Find(Profile).activeSelf);
    }

    [Fact]
    public void PromoSeriesReplacesTheDivisionBar()
    {
        using var run = new GameRun();
        SignIn(run, user =>
        {
            user.PromoGame = true;
            user.PromoTotal = 3;
            user.PromoHistory.AddRange(new[] { 1, 0 });
        });

        // An active promo series hides the progress bar and shows the division row, not the legion
        // row.
        Assert.False(Active(Profile + "/Progress"));
        Assert.True(Active(Profile + "/PromoSeries/PromoDivision"));
        Assert.False(Active(Profile + "/PromoSeries/PromoLegion"));
        // History 1, 0 out of a total of 3 shows a win in slot 1, a loss in slot 2 and the next
        // game in slot 3.
        Assert.Equal((true, true, true), (Active(Profile + "/PromoSeries/PromoDivision/Win1"),
            Active(Profile + "/PromoSeries/PromoDivision/Loose2"), Active(Profile + "/PromoSeries/PromoDivision/Next3")));
    }

    [Fact]
    public void PointsCorrectionComesFromTheLastSeenRatings()
    {
        using var run = new GameRun();
        // These calls share state through the preferences, so each assertion depends on what the
        // call before it left behind.
        var preferences = GameRun.Managers.Preferences;
        preferences.LastPoints1 = 100;
        preferences.LastPoints2 = 0;

        Assert.Equal(0, UserProfileMenu.GetAdditionalPoints(100, 10));
        // Starting from 100 and 0, 111 gives 1 and stores 111 as LastPoints2.
        Assert.Equal(1, UserProfileMenu.GetAdditionalPoints(111, 10));
        Assert.Equal(111, preferences.LastPoints2);
        // Next, 120 gives -1 and moves LastPoints1 to 120, while LastPoints2 stays 111.
        Assert.Equal(-1, UserProfileMenu.GetAdditionalPoints(120, 10));
        Assert.Equal((120f, 111f), (preferences.LastPoints1, preferences.LastPoints2));
        // Then 500 gives 0 and stores 500 as LastPoints2.
        Assert.Equal(0, UserProfileMenu.GetAdditionalPoints(500, 10));
        Assert.Equal((120f, 500f), (preferences.LastPoints1, preferences.LastPoints2));
    }

    [Fact]
    public void FreeRechargeAddsCoinsAndChipsAndShowsTheCountdown()
    {
        using var run = new GameRun();
        var user = SignIn(run, u =>
        {
            // Recharge times two hours in the past make both free recharges available.
            u.CoinsRechargedAt = DateTime.UtcNow.AddHours(-2);
            u.ChipsRechargedAt = DateTime.UtcNow.AddHours(-2);
        });
        const string coins = Profile + "/RechargeCoinsButton";
        run.Until(() => Active(coins + "/Container"));
        Assert.Equal("20", Text(coins + "/Container/RefillLabel"));

        Host.Execute("send " + coins + " RechargeCoins");
        run.Until(() => Text(Profile + "/CoinsMini") == "120");
        // user is the same object SignIn added to the store, so reading it shows what the server
        // wrote.
        Assert.Equal(120, user.Coins);
        Assert.True(Find(coins + "/AnimationsRoot").transform.childCount > 0);
        // After recharging, the coins timer must read about one hour within three seconds.
        run.Until(() => Text(coins + "/Container/Timer/lblTimer").StartsWith("01:00:0"), 3);

        Host.Execute("send " + Profile + "/RechargeChipsButton RechargeChips");
        run.Until(() => Text(Profile + "/ChipsMini") == "600");
        Assert.Equal(600, user.Chips);
    }

    [Fact]
    public void RechargeButtonShowsRefillGapOrNothingNearTheMaximum()
    {
        using var run = new GameRun();
        SignIn(run);
        var button = Get<RechargeButton>(Profile + "/RechargeCoinsButton");

        // With 190 of a 200 maximum, the label shows the gap of 10 rather than the refill of 20,
        // and no timer is shown.
        button.TryShowCoins(new CurrencyDTO { Amount = 190, Refill = 20, Max = 200, Seconds = 30 });
        Assert.Equal(("10", false), (Text(Profile + "/RechargeCoinsButton/Container/RefillLabel"), Active(Profile + "/RechargeCoinsButton/Container/Timer/lblTimer")));
        button.TryShowCoins(new CurrencyDTO { Amount = 200, Refill = 20, Max = 200 });
        Assert.False(Active(Profile + "/RechargeCoinsButton/Container"));
        // With a refill of 0, the container hides until the one-second countdown ends and then
        // shows again.
        button.TryShowCoins(new CurrencyDTO { Amount = 50, Refill = 0, Max = 200, Seconds = 1 });
        Assert.False(Active(Profile + "/RechargeCoinsButton/Container"));
        run.Until(() => Active(Profile + "/RechargeCoinsButton/Container"), 5);
    }

    [Fact]
    public void ProfileSettingsSendCountryAndAvatarAndTheCardFollowsOnClose()
    {
        string png = Path.Combine(Path.GetTempPath(), "avatar-" + Guid.NewGuid().ToString("N") + ".png");
        File.WriteAllBytes(png, new Texture2D(4, 4).EncodeToPNG());
        // PICK_IMAGE points to a 4×4 PNG that PickPhoto below is expected to pick up. The finally
        // block clears the variable and deletes the file.
        Environment.SetEnvironmentVariable("PICK_IMAGE", png);
        try
        {
            using var run = new GameRun();
            var user = SignIn(run, u => u.Country = "USA");
            const string settings = "Canvas/Popups/Profile/Container/ProfileSettings";
            const string country = "Canvas/Popups/Profile/ChooseCountry";
            Host.Execute("send " + Profile + "/ProfileSettingsButton Show");
            Host.RunFor(0.1f);
            Assert.Equal("USA", Get<Image>(settings + "/CountryImage").sprite.name);

            Host.Execute("send " + country + " Show");
            run.Until(() => Active(country + "/ListRoot/DEU"), 5);
            Host.Execute("send " + country + "/ListRoot/DEU SetCountry");
            run.Until(() => user.Country == "DEU" && Get<Image>(settings + "/CountryImage").sprite.name == "DEU");
            var loaded = new GameObject("Loaded").AddComponent<SpriteNormalizer>();
            loaded.img = loaded.gameObject.AddComponent<Image>();
            loaded.boundingBox = new GameObject("Box").AddComponent<RectTransform>();
            loaded.boundingBox.sizeDelta = new Vector2(100, 100);
            // A missing path is loaded first and the real one second, and the sprite must still
            // arrive.
            Singleton<ImagesLoader>.Instance.LoadImg(png + ".missing", loaded);
            Singleton<ImagesLoader>.Instance.LoadImg(png, loaded);
            run.Until(() => loaded.CurrentSprite != null, 5);
            loaded.typeOfNormalize = SpriteNormalizer.TypeOfNormalize.height;
            // Height mode fits a 4×8 texture into the 100×100 box. The height fills 100 and the
            // width scales by 4/8, giving 50×100.
            loaded.Normalize(new Texture2D(4, 8));
            Assert.Equal(new Vector2(50, 100), loaded.img.rectTransform.sizeDelta);
            Host.Execute("send " + settings + " PickPhoto");
            // Waits until the user's photo is no longer "0".
            run.Until(() => user.Photo != "0");
            Host.RunFor(0.5f);
            Host.Execute("send Canvas/Popups/Profile Hide");
            // Closing the popup updates the flag on the profile card.
            run.Until(() => Get<Image>(Profile + "/CountryMini").sprite.name == "DEU");
        }
        finally
        {
            Environment.SetEnvironmentVariable("PICK_IMAGE", null);
            File.Delete(png);
        }
    }

    [Fact]
    public void SettingsSoundsQualitySupportAndPopupBlackout()
    {
        using var run = new GameRun();
        SignIn(run);
        var audio = GameRun.Managers.Audio;
        bool music = audio.MusicEnabled;

        Host.Execute("type Canvas/Home/Settings/MusicSlider 0.25");
        Host.Execute("type Canvas/Home/Settings/SoundSlider 0.5");
        Host.Execute("send Canvas/Home/MusicOnOff SwitchMusic");
        var preferences = GameRun.Managers.Preferences;
        Assert.Equal((0.25f, 0.5f, !music), (preferences.MusicVolume, preferences.SoundVolume, preferences.MusicEnabled));
        // When music was on before the switch, the icon must show soundOff.
        Assert.Equal(music ? "soundOff" : "soundOn", Get<Image>("Canvas/Home/MusicOnOff/image").sprite.name);

        // Quality On sets index 1 and disables the translucent image source. The blackout turns on
        // with EnableBlur and stays on after a repeated On. Quality Off then sets level 2 and
        // turns the blur back on.
        Host.Execute("send Canvas/Home/Settings/Quality On");
        Assert.Equal((1, false), (GameRun.Managers.Preferences.QualityIndex, Get<TranslucentImageSource>("Canvas/Blur/TranslucentImageSource").enabled));
        Host.Execute("send Canvas/Blur EnableBlur");
        Assert.True(Active("Canvas/Blur/BlackoutImage"));
        Host.Execute("send Canvas/Home/Settings/Quality On");
        Assert.True(Active("Canvas/Blur/BlackoutImage"));
        Host.Execute("send Canvas/Home/Settings/Quality Off");
        Assert.Equal((2, true, true), (QualitySettings.GetQualityLevel(), Active("Canvas/Blur/BlurGO"), Get<TranslucentImageSource>("Canvas/Blur/TranslucentImageSource").enabled));

        // Output is captured around the support button, because the OpenURL call is checked
        // through the text written to the console. The previous writer is restored right after.
        var output = Console.Out;
        var written = new StringWriter();
        Console.SetOut(written);
        Host.Execute("send Canvas/Home/Settings/Support SendRecoverEmail");
        Console.SetOut(output);
        Assert.Contains("OpenURL: mailto:support@mailhost.example?subject=Question&body=", written.ToString());

        Host.Execute("send Canvas/Home/ShopButton Show");
        Assert.True(Get<Popup>("Canvas/Popups/Shop").IsOpen);
        // Opening the shop shows the first blackout and enables the 3D locker collider. Hiding it
        // half a second later clears both and hides the shop container.
        Assert.True(Active("Canvas/Popups/Blackout1/Blackout") && Get<BoxCollider2D>("Canvas/Popups/locker3D").enabled);
        Host.RunFor(0.5f);
        Host.Execute("send Canvas/Popups/Shop Hide");
        run.Until(() => !Active("Canvas/Popups/Blackout1/Blackout"), 3);
        Assert.False(Get<BoxCollider2D>("Canvas/Popups/locker3D").enabled || Active("Canvas/Popups/Shop/Container"));
    }
}
