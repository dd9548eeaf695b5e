using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Threading;
using Microsoft.AspNetCore.Builder;
using StandInServer;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// One run of the program as a test drives it: a fresh stand-in server on a free loopback port, a
/// fresh player with the start's scenes, the settings pointed at that server, and preferences in a
/// folder of the run's own.
/// </summary>
public sealed class GameRun : IDisposable
{
    public readonly WebApplication Server;
    public readonly string Url;
    public readonly string DataPath;

    public GameRun(ServerOptions options = null, string dataPath = null)
    {
        var listener = new TcpListener(IPAddress.Loopback, 0);
        listener.Start();
        int port = ((IPEndPoint)listener.LocalEndpoint).Port;
        listener.Stop();
        Url = "http://127.0.0.1:" + port;
        Server = ServerHost.Start(Url, options);

        DataPath = dataPath ?? Path.Combine(Path.GetTempPath(), "game-run-" + Guid.NewGuid().ToString("N"));
        Directory.CreateDirectory(DataPath);
        Environment.SetEnvironmentVariable("PERSISTENT_DATA_PATH", DataPath);
        Fresh();
    }

    /// <summary>
    /// A fresh player with the start's scenes, its settings pointed at this run's server, and the
    /// program's static fields empty as a new process has them.
    /// </summary>
    private void Fresh()
    {
        Quit();
        foreach (var type in new[] { typeof(Purchaser), typeof(SkusStorage), typeof(MenuWebInterface), typeof(JDebug), typeof(Singleton<Managers>), typeof(Singleton<ImagesLoader>) })
        {
            foreach (var field in type.GetFields(BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic))
            {
                field.SetValue(null, field.FieldType.IsValueType ? Activator.CreateInstance(field.FieldType) : null);
            }
        }
        Program.Register();
        var settings = Resources.Load<GameSettings>("Joker/Settings");
        settings.ReleaseHttpHost = Url;
        settings.ReleaseWsHost = Url.Replace("http://", "ws://") + "/game";
    }

    /// <summary>
    /// Quits and starts the program again with the same server and preferences.
    /// </summary>
    public void Restart()
    {
        Fresh();
        Start();
    }

    public static Managers Managers => Singleton<Managers>.Instance;

    /// <summary>
    /// Runs frames until the condition holds, letting the server and the sockets answer.
    /// </summary>
    public void Until(Func<bool> condition, float seconds = 20f, [CallerFilePath] string file = null, [CallerLineNumber] int line = 0)
    {
        Assert.True(Host.RunUntilReal(condition, seconds), "timed out at " + Path.GetFileName(file) + ":" + line);
    }

    public void Start()
    {
        Host.LoadScene("launch");
    }

    /// <summary>
    /// Starts the program and signs a new user up through the auth screen, as a user types it.
    /// </summary>
    public void SignUp(string name)
    {
        Start();
        Until(() => GameObject.Find("AuthScreen") != null);
        Host.Execute("type Canvas/AuthScreen/EmailReistrationInput " + name.ToLowerInvariant() + "@mail.example");
        Host.Execute("type Canvas/AuthScreen/NameReistrationInput " + name);
        Host.Execute("type Canvas/AuthScreen/PasswordReistrationInput secret123");
        Host.Execute("send Canvas/AuthScreen Registration");
        Until(() => Managers.Login.IsSignedIn);
        Until(() => GameObject.Find("SplashScreen") == null && GameObject.Find("AuthScreen") == null);
        Host.RunFor(0.5f);
    }

    /// <summary>
    /// Quits the program as the player does, then forgets every object.
    /// </summary>
    private static void Quit()
    {
        Application.Quit();
        Host.Reset();
    }

    public void Dispose()
    {
        Quit();
        Server.StopAsync(new CancellationTokenSource(TimeSpan.FromSeconds(1)).Token).GetAwaiter().GetResult();
    }
}
