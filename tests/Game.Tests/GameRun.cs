using System;
using System.IO;
using System.Net;
using System.Net.Sockets;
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
        Host.Reset();
        Program.Register();
        var settings = Singleton<Managers>.Instance.Settings;
        settings.ReleaseHttpHost = Url;
        settings.ReleaseWsHost = "ws://127.0.0.1:" + port + "/game";
    }

    public static Managers Managers => Singleton<Managers>.Instance;

    /// <summary>
    /// Runs frames until the condition holds, letting the server and the sockets answer.
    /// </summary>
    public void Until(Func<bool> condition, float seconds = 20f)
    {
        Assert.True(Host.RunUntilReal(condition, seconds), "timed out");
    }

    public void Start()
    {
        Host.LoadScene("launch");
    }

    public void Dispose()
    {
        Host.Reset();
        Server.StopAsync().GetAwaiter().GetResult();
    }
}
