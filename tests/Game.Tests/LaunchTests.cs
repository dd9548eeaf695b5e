/*
 * Checks the launch sequence from a fresh GameRun: the launch scene with its Launch object comes
 * first, then the main menu within 0.9 to 1.5 seconds. With no saved session, the splash then
 * hides and the auth screen shows its login input.
 */
using UnityEngine;
using Xunit;

public class LaunchTests
{
    [Fact]
    public void LaunchOpensMainMenuWithManagersFromSettingsThenAuthScreen()
    {
        using var run = new GameRun();
        run.Start();
        Assert.Equal("launch", Application.loadedLevelName);
        Assert.NotNull(GameObject.Find("Launch"));

        float started = Time.time;
        run.Until(() => Application.loadedLevelName == "main menu", 5);
        Assert.InRange(Time.time - started, 0.9f, 1.5f);
        Assert.Null(GameObject.Find("Launch"));

        var managers = GameRun.Managers;
        run.Until(() => GameObject.Find("Canvas/AuthScreen") != null, 5);
        // HttpHost equals run.Url because GameRun writes that URL into the settings'
        // ReleaseHttpHost before the program starts.
        Assert.Equal(run.Url, managers.Settings.HttpHost);
        Assert.NotNull(managers.HttpWrapper);
        Assert.NotNull(managers.WsWrapper);
        Assert.NotNull(managers.Audio);
        Assert.False(managers.Preferences.IsHaveSession);
        Assert.False(managers.Login.IsSignedIn);
        Assert.Contains("\"not sync\"", PlayerPrefs.GetString("preferences"));

        run.Until(() => !GameObject.Find("Canvas").transform.Find("SplashScreen").gameObject.activeSelf, 5);
        Assert.True(GameObject.Find("Canvas/AuthScreen").activeInHierarchy);
        Assert.Contains("EmailLoginInput", Host.Execute("show Canvas/AuthScreen"));
    }
}
