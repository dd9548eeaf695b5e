// Stand-in for the game server's response writer: JSON and plain-text answers with a status code.
using System.Text.Encodings.Web;
using System.Text.Json;
using System.Text.Json.Nodes;

namespace StandInServer;

public static class Reply
{
    private static readonly JsonSerializerOptions _options = new JsonSerializerOptions { Encoder = JavaScriptEncoder.UnsafeRelaxedJsonEscaping };

    public static IResult Json(JsonNode node, int status = 200)
    {
        return Results.Content(node.ToJsonString(_options), "application/json; charset=utf-8", null, status);
    }

    public static IResult Text(string text, int status = 200)
    {
        return Results.Content(text, "text/plain; charset=utf-8", null, status);
    }

    public static IResult Error(string message, int status = 422)
    {
        return Json(new JsonObject { ["error"] = message }, status);
    }

    public static IResult Ok()
    {
        return Json(new JsonObject { ["success"] = true });
    }

    public static IResult Unauthorized()
    {
        return Json(new JsonObject { ["errors"] = new JsonArray("You need to sign in or sign up before continuing.") }, 401);
    }
}
