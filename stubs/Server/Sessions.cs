// Stand-in for the game server's devise token auth: issues access tokens per client and checks the request headers.
using System.Security.Cryptography;

namespace StandInServer;

public static class Sessions
{
    public static string Issue(User user, string client)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            if (string.IsNullOrEmpty(client))
            {
                client = Token(16);
            }
            user.Tokens[client] = Token(16);
            user.Expiries[client] = DateTimeOffset.UtcNow.AddDays(14).ToUnixTimeSeconds();
            return client;
        }
    }

    public static void WriteHeaders(HttpContext context, User user, string client)
    {
        Store store = Store.Instance;
        lock (store.Lock)
        {
            IHeaderDictionary headers = context.Response.Headers;
            headers["access-token"] = user.Tokens[client];
            headers["uid"] = user.Email;
            headers["client"] = client;
            headers["expiry"] = user.Expiries[client].ToString();
            headers["token-type"] = "Bearer";
        }
    }

    public static User Authorize(HttpContext context)
    {
        IHeaderDictionary headers = context.Request.Headers;
        string uid = headers["uid"].ToString();
        string client = headers["client"].ToString();
        // The stored expiry is never checked when authorizing, unlike devise token auth, which
        // rejects a token past its expiry.
        User user = Store.Instance.FindUserByToken(uid, client, headers["access-token"].ToString());
        if (user != null)
        {
            WriteHeaders(context, user, client);
        }
        return user;
    }

    private static string Token(int bytes)
    {
        return Convert.ToBase64String(RandomNumberGenerator.GetBytes(bytes)).TrimEnd('=').Replace('+', '-').Replace('/', '_');
    }
}
