// Stand-in for the game server's image storage: keeps uploaded avatars on disk and serves them back by path.
namespace StandInServer;

public static class Uploads
{
    public static void Map(WebApplication app)
    {
        app.MapGet("/uploads/{name}", Serve);
    }

    public static async Task<string> Save(IFormFile file, string userId)
    {
        string directory = Store.Instance.Options.UploadsPath;
        byte[] bytes;
        using (MemoryStream memory = new MemoryStream())
        {
            await file.CopyToAsync(memory);
            bytes = memory.ToArray();
        }
        string extension = IsPng(bytes) ? ".png" : ".jpg";
        string name = userId + "-" + Guid.NewGuid().ToString("N").Substring(0, 8) + extension;
        await File.WriteAllBytesAsync(Path.Combine(directory, name), bytes);
        return "/uploads/" + name;
    }

    private static IResult Serve(string name)
    {
        if (name.Contains("..") || name.Contains('/') || name.Contains('\\'))
        {
            return Results.NotFound();
        }
        string path = Path.Combine(Store.Instance.Options.UploadsPath, name);
        if (!File.Exists(path))
        {
            return Results.NotFound();
        }
        string type = name.EndsWith(".png") ? "image/png" : "image/jpeg";
        return Results.File(File.ReadAllBytes(path), type);
    }

    private static bool IsPng(byte[] bytes)
    {
        return bytes.Length > 4 && bytes[0] == 0x89 && bytes[1] == 0x50 && bytes[2] == 0x4E && bytes[3] == 0x47;
    }
}
