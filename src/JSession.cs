/*
 * Holds the authentication values of a server session and converts them to and from a flat JSON
 * object. ToString and Parse use the same five keys, so a string written by one can be read back
 * by the other.
 */
using SimpleJSON;

public struct JSession {

    public string AccessToken;

    public string Uid;

    public string Client;

    public string Expiry;

    public string TokenType;

    public JSession(string accessToken, string uid, string client, string expiry, string tokenType)
    {
        AccessToken = accessToken;
        Uid = uid;
        Client = client;
        Expiry = expiry;
        TokenType = tokenType;
    }


    public override string ToString()
    {
        JSONNode wsSession = new JSONClass();
        wsSession["access_token"] = AccessToken;
        wsSession["uid"] = Uid;
        wsSession["client"] = Client;
        wsSession["expiry"] = Expiry;
        // The key for the token type uses a hyphen rather than an underscore, and Parse must use
        // the same key.
        wsSession["token-type"] = TokenType;
        return wsSession.ToString();
    }

    /// <summary>
    /// This is a struct method, so it fills only the variable it is called on; calling it on a copy
    /// leaves the original unchanged.
    /// </summary>
    public void Parse(string wsSession)
    {
        JSONNode ws = JSONNode.Parse(wsSession);
        AccessToken = ws["access_token"].Value;
        Uid = ws["uid"].Value;
        Client = ws["client"].Value;
        Expiry = ws["expiry"].Value;
        TokenType = ws["token-type"].Value;
    }


}
