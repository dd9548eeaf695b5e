using System.IO;
using System.Linq;
using StbImageSharp;
using StbImageWriteSharp;
using StandInServer;
using UnityEngine;
using Xunit;

public class AuthTests
{
    private const string Auth = "Canvas/AuthScreen";

    /// <summary>
    /// GameObject.Find only returns active objects, so the screen is reached through the canvas
    /// transform; Transform.Find also finds inactive children, which lets tests assert the screen
    /// went hidden instead of hitting a null reference.
    /// </summary>
    private static GameObject AuthScreen => GameObject.Find("Canvas").transform.Find("AuthScreen").gameObject;

    /// <summary>
    /// Resolves a direct child of the auth screen by name, active or not, so the tests can read the
    /// activeSelf of panels and validation marks.
    /// </summary>
    private static GameObject Child(string name) => AuthScreen.transform.Find(name).gameObject;

    /// <summary>
    /// Looks the popup up by its PopupType name under Canvas/Popups; the popup object itself must
    /// be active for GameObject.Find to return it.
    /// </summary>
    private static bool PopupOpen(PopupType type) => GameObject.Find("Canvas/Popups/" + type).GetComponent<Popup>().IsOpen;

    /// <summary>
    /// Creates a server-side user with the screen name Ann; the new id and the list insert both
    /// happen inside the store's lock.
    /// </summary>
    private static User AddUser(string email, string password)
    {
        var store = Store.Instance;
        lock (store.Lock)
        {
            var user = new User { Id = store.NewId("u"), Email = email, Password = password, ScreenName = "Ann" };
            store.Users.Add(user);
            return user;
        }
    }

    /// <summary>
    /// Starts the game and waits, with a limit of 10, for the main menu scene to be loaded with the
    /// auth screen active in the hierarchy; every command sent afterwards expects the screen's
    /// inputs to exist.
    /// </summary>
    private static void OpenAuthScreen(GameRun run)
    {
        run.Start();
        run.Until(() => Application.loadedLevelName == "main menu" && AuthScreen.activeInHierarchy, 10);
    }

    /// <summary>
    /// Types both login inputs before sending Login, so the values are in place when the screen's
    /// Login method runs.
    /// </summary>
    private static void SignIn(string email, string password)
    {
        Host.Execute($"type {Auth}/EmailLoginInput {email}");
        Host.Execute($"type {Auth}/PasswordLoginInput {password}");
        Host.Execute($"send {Auth} Login");
    }

    [Fact]
    public void SignInStoresSessionConnectsAndHidesAuthScreen()
    {
        using var run = new GameRun();
        var user = AddUser("ann@mail.example", "secret123");
        OpenAuthScreen(run);

        SignIn("ann@mail.example", "secret123");
        // Sign-in counts as complete only once the login manager reports a session and the socket
        // is open.
        run.Until(() => GameRun.Managers.Login.IsSignedIn && GameRun.Managers.WsWrapper.IsConnectionOpen);
        var preferences = GameRun.Managers.Preferences;
        Assert.Equal((user.Id, "Ann"), (preferences.UserProfile.Uid, preferences.UserProfile.ScreenName));
        // The session's Uid holds the email, not the user id.
        Assert.Equal("ann@mail.example", preferences.Session.Uid);
        // Email and password stay in preferences; the restart test relies on them when the saved
        // session no longer works.
        Assert.Equal(("ann@mail.example", "secret123"), (preferences.Email, preferences.Password));
        run.Until(() => !AuthScreen.activeSelf, 5);
        // The server side is checked too: the stored user must be flagged Online.
        Assert.True(user.Online);
    }

    [Fact]
    public void WrongPasswordShowsLoginError03()
    {
        using var run = new GameRun();
        AddUser("ann@mail.example", "secret123");
        OpenAuthScreen(run);

        SignIn("ann@mail.example", "wrong1234");
        // A wrong password must raise LoginError03 specifically; LoginError01 staying closed rules
        // out the other error, and no session may be saved.
        run.Until(() => PopupOpen(PopupType.LoginError03));
        Assert.False(GameRun.Managers.Login.IsSignedIn);
        Assert.False(GameRun.Managers.Preferences.IsHaveSession);
        Assert.False(PopupOpen(PopupType.LoginError01));
        Assert.True(AuthScreen.activeSelf);
    }

    [Fact]
    public void SavedSessionThenSavedPasswordSignInOnRestartElseAuthScreen()
    {
        using var run = new GameRun();
        var user = AddUser("ann@mail.example", "secret123");
        OpenAuthScreen(run);
        SignIn("ann@mail.example", "secret123");
        run.Until(() => GameRun.Managers.Login.IsSignedIn && !AuthScreen.activeSelf);

        // First restart: the saved session alone signs the user in, and the auth screen stays
        // hidden once the splash is gone.
        run.Restart();
        run.Until(() => Application.loadedLevelName == "main menu" && GameRun.Managers.Login.IsSignedIn);
        run.Until(() => !GameObject.Find("Canvas").transform.Find("SplashScreen").gameObject.activeSelf, 10);
        Assert.False(AuthScreen.activeSelf);

        // Second restart: clearing the server's tokens makes the saved session useless, so sign-in
        // has to come from the saved email and password; exactly one new token shows one fresh
        // login happened.
        user.Tokens.Clear();
        run.Restart();
        run.Until(() => Application.loadedLevelName == "main menu" && GameRun.Managers.Login.IsSignedIn);
        Assert.Single(user.Tokens);
        // Runs a few more seconds so a late switch to the auth screen would be caught.
        Host.RunFor(3);
        Assert.False(AuthScreen.activeSelf);

        // Third restart: with the tokens gone and the password changed, neither route works, and
        // the auth screen must appear within a limit of 15.
        user.Password = "changed123";
        user.Tokens.Clear();
        run.Restart();
        run.Until(() => Application.loadedLevelName == "main menu" && AuthScreen.activeSelf, 15);
        Assert.False(GameRun.Managers.Login.IsSignedIn);
    }

    [Fact]
    public void SignUpWithCountryAndAvatarStoresProfileAndConnects()
    {
        // A unique temp file name keeps repeated runs from sharing the picked image.
        string png = Path.Combine(Path.GetTempPath(), "avatar-" + System.Guid.NewGuid().ToString("N") + ".png");
        // One pixel's RGB (40, 120, 200) repeated 16 times gives 48 bytes, a solid 4 by 4 image.
        byte[] picked = Enumerable.Repeat(new byte[] { 40, 120, 200 }, 16).SelectMany(p => p).ToArray();
        using (var file = File.Create(png))
        {
            new ImageWriter().WritePng(picked, 4, 4, StbImageWriteSharp.ColorComponents.RedGreenBlue, file);
        }
        // PICK_IMAGE names the file that LoadAvatar is expected to upload, as the image checks
        // below show; the finally block clears it and deletes the file whatever the outcome.
        System.Environment.SetEnvironmentVariable("PICK_IMAGE", png);
        try
        {
            using var run = new GameRun();
            OpenAuthScreen(run);
            Host.Execute($"send {Auth} LoadAvatar");
            Host.Execute($"send {Auth}/CountryRegistration Show");
            // The country list fills in after Show, so the UKR entry is waited for before it is
            // clicked.
            run.Until(() => GameObject.Find($"{Auth}/CountryRegistration/ListRoot/UKR") != null, 5);
            Host.Execute($"send {Auth}/CountryRegistration/ListRoot/UKR SetCountry");
            Host.Execute($"type {Auth}/EmailReistrationInput new@mail.example");
            Host.Execute($"type {Auth}/NameReistrationInput Neo");
            Host.Execute($"type {Auth}/PasswordReistrationInput password1");
            Host.Execute($"send {Auth} Registration");

            run.Until(() => GameRun.Managers.Login.IsSignedIn && GameRun.Managers.WsWrapper.IsConnectionOpen);
            var user = Store.Instance.FindUserByEmail("new@mail.example");
            Assert.Equal(("Neo", "UKR", "password1"), (user.ScreenName, user.Country, user.Password));
            // Reads the uploaded file from the server's uploads folder, using the file name at the
            // end of user.Photo, and decodes it as RGB.
            var stored = ImageResult.FromMemory(File.ReadAllBytes(Path.Combine(Store.Instance.Options.UploadsPath, Path.GetFileName(user.Photo))), StbImageSharp.ColorComponents.RedGreenBlue);
            Assert.Equal((4, 4), (stored.Width, stored.Height));
            // Each stored channel may differ from the picked one by up to 8 to allow for
            // re-encoding; for example, 40 may come back anywhere from 32 to 48.
            Assert.All(stored.Data.Zip(picked), p => Assert.InRange(p.First - p.Second, -8, 8));
            // The profile menu's avatar must show the new 4-pixel-wide texture, so the client
            // loaded the upload back.
            run.Until(() => Object.FindObjectOfType<UserProfileMenu>().Avatar.CurrentSprite?.texture.width == 4, 5);
            var profile = GameRun.Managers.Preferences.UserProfile;
            Assert.Equal((user.Id, "Neo", "UKR"), (profile.Uid, profile.ScreenName, profile.Country));
            run.Until(() => !AuthScreen.activeSelf, 5);
        }
        finally
        {
            System.Environment.SetEnvironmentVariable("PICK_IMAGE", null);
            File.Delete(png);
        }
    }

    [Fact]
    public void TakenEmailShowsLoginError02()
    {
        using var run = new GameRun();
        AddUser("ann@mail.example", "secret123");
        OpenAuthScreen(run);
        Host.Execute($"type {Auth}/EmailReistrationInput ann@mail.example");
        Host.Execute($"type {Auth}/NameReistrationInput Ann");
        Host.Execute($"type {Auth}/PasswordReistrationInput password1");
        Host.Execute($"send {Auth} Registration");

        // Registering an email that already exists must raise LoginError02 and leave exactly one
        // user with that address in the store.
        run.Until(() => PopupOpen(PopupType.LoginError02));
        Assert.False(GameRun.Managers.Login.IsSignedIn);
        Assert.Single(Store.Instance.Users, u => u.Email == "ann@mail.example");
    }

    [Fact]
    public void PasswordResetShowsPasswordResetOrErrorForUnknownEmail()
    {
        using var run = new GameRun();
        AddUser("ann@mail.example", "secret123");
        OpenAuthScreen(run);

        Host.Execute($"type {Auth}/EmailRecoverInput ann@mail.example");
        Host.Execute($"send {Auth} Recover");
        // A known email opens PasswordReset; the unknown address sent afterwards opens
        // PasswordResetError01 instead.
        run.Until(() => PopupOpen(PopupType.PasswordReset));

        Host.Execute($"type {Auth}/EmailRecoverInput nobody@mail.example");
        Host.Execute($"send {Auth} Recover");
        run.Until(() => PopupOpen(PopupType.PasswordResetError01));
    }

    [Fact]
    public void PanelsSwitchAndFieldsShowValidMarks()
    {
        using var run = new GameRun();
        OpenAuthScreen(run);
        var login = Child("LoginContainer");
        var registration = Child("RegistrationContainer");
        var recover = Child("RecoverContainer");
        // Registration is the panel shown first; the tuple lists registration, login and recover
        // in that order.
        Assert.Equal((true, false, false), (registration.activeSelf, login.activeSelf, recover.activeSelf));

        Host.Execute($"send {Auth} ShowLogin");
        run.Until(() => login.activeSelf && !registration.activeSelf && !recover.activeSelf, 5);
        // A second of run time lets the panel slide finish; an anchored x of 0 means the panel is
        // in place.
        Host.RunFor(1);
        Assert.Equal(0f, ((RectTransform)login.transform).anchoredPosition.x);

        Host.Execute($"send {Auth} ShowRecover");
        run.Until(() => recover.activeSelf && !login.activeSelf, 5);
        Host.RunFor(1);
        Assert.Equal(0f, ((RectTransform)recover.transform).anchoredPosition.x);
        // Once recover has slid in, the login panel sits away from x 0.
        Assert.NotEqual(0f, ((RectTransform)login.transform).anchoredPosition.x);

        Host.Execute($"send {Auth} ShowRegistration");
        run.Until(() => registration.activeSelf && !recover.activeSelf, 5);

        // Each case is: input field, validate method, editing-start method, valid mark, invalid
        // mark, a rejected value and an accepted value.
        var cases = new[]
        {
            ("EmailReistrationInput", "ValidateEmail", "EditingStartEmail", "EmailValid", "EmailInvalid", "not-an-email", "ok@mail.example"),
            ("NameReistrationInput", "ValidateName", "EditingStartName", "NameValid", "NameInvalid", "1bad", "Good"),
            ("PasswordReistrationInput", "ValidatePass", "EditingStartPassword", "PasswordValid", "PasswordInvalid", "short", "longenough"),
        };
        // Both marks start hidden for every field.
        Assert.DoesNotContain(cases, c => Child(c.Item4).activeSelf || Child(c.Item5).activeSelf);
        foreach (var (field, validate, editing, valid, invalid, bad, good) in cases)
        {
            Host.Execute($"type {Auth}/{field} {bad}");
            Host.Execute($"send {Auth} {validate}");
            // A rejected value shows only the invalid mark.
            Assert.Equal((false, true), (Child(valid).activeSelf, Child(invalid).activeSelf));
            Host.Execute($"send {Auth} {editing}");
            // Starting to edit clears both marks.
            Assert.Equal((false, false), (Child(valid).activeSelf, Child(invalid).activeSelf));
            Host.Execute($"type {Auth}/{field} {good}");
            Host.Execute($"send {Auth} {validate}");
            // An accepted value shows only the valid mark.
            Assert.Equal((true, false), (Child(valid).activeSelf, Child(invalid).activeSelf));
        }
    }
}
