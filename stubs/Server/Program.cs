// Stand-in for the game's server executable: starts the server on the --urls address and waits.
namespace StandInServer;

public static class Program
{
    public static async Task Main(string[] args)
    {
        string url = "http://127.0.0.1:5080";
        for (int i = 0; i < args.Length; i++)
        {
            if (args[i] == "--urls" && i + 1 < args.Length)
            {
                url = args[i + 1];
            }
            else if (args[i].StartsWith("--urls="))
            {
                url = args[i].Substring("--urls=".Length);
            }
        }
        WebApplication app = ServerHost.Start(url);
        Console.WriteLine("Stand-in game server listening on " + url);
        await app.WaitForShutdownAsync();
    }
}
