// Stand-in for the game's server process: builds the web app on a loopback URL, seeds the store and maps every path.
namespace StandInServer;

public static class ServerHost
{
    public static WebApplication Start(string url, ServerOptions options = null)
    {
        options = options ?? new ServerOptions();
        if (string.IsNullOrEmpty(options.UploadsPath))
        {
            options.UploadsPath = Path.Combine(Path.GetTempPath(), "standin-uploads-" + Guid.NewGuid().ToString("N"));
        }
        Directory.CreateDirectory(options.UploadsPath);

        WebApplicationBuilder builder = WebApplication.CreateBuilder(new WebApplicationOptions
        {
            Args = Array.Empty<string>(),
            ContentRootPath = AppContext.BaseDirectory
        });
        builder.WebHost.UseUrls(url);
        builder.Logging.SetMinimumLevel(LogLevel.Warning);
        WebApplication app = builder.Build();

        Store.Instance = Seed.Load(options);
        GameHub.Reset();
        app.UseWebSockets();
        GameHub.Map(app);
        AuthEndpoints.Map(app);
        UserEndpoints.Map(app);
        MatchEndpoints.Map(app);
        RoomEndpoints.Map(app);
        PurchaseEndpoints.Map(app);
        AdminEndpoints.Map(app);
        Uploads.Map(app);
        app.MapGet("/api/ping", () => Reply.Json(new System.Text.Json.Nodes.JsonObject { ["pong"] = DateTimeOffset.UtcNow.ToUnixTimeSeconds() }));

        app.StartAsync().GetAwaiter().GetResult();
        return app;
    }
}
