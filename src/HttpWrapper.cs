/*
 * Wraps the game server's HTTP API on top of BestHTTP. Each request method builds a URL from the
 * host stored in Init plus one of the path fields, adds form fields or query text, sends the
 * request asynchronously and turns the reply into a DTO or raw text for the caller's callback.
 * Sign-up, sign-in and token validation build their own requests; every other call goes through
 * the three Send helpers for GET, POST and PUT. The auth session lives in
 * Managers.Instance.Preferences. Each helper copies its five token values into request headers
 * and, when a reply carries a non-empty access-token header, replaces the stored session with the
 * returned values, so the next request sends the newer tokens. Init must run before any request,
 * because every URL starts with the stored host.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

using BestHTTP;
using SimpleJSON;


/// <summary>
/// Implements IManager, so it is set up through Init with a ManagerArgs that must be an
/// HttpWrapperArgs. Its own state is only the host string. The session is read from and written to
/// the shared preferences object, never kept in a field here.
/// </summary>
public class HttpWrapper : MonoBehaviour, IManager
{
    /// <summary>
    /// Base address, set once in Init. Every request URL is this string followed directly by a path
    /// field with no separator added, so a host ending in a slash yields a double slash before the
    /// path.
    /// </summary>
    private string _host;

    /// <summary>
    /// Relative endpoint paths, each starting with '/', appended to _host by the matching method.
    /// They are protected fields rather than constants, so a subclass can point any endpoint
    /// elsewhere. Some paths serve more than one method: path_sign_up takes both the sign-up POST
    /// and the profile PUT, and path_preferences takes both the preferences GET and POST.
    /// </summary>
    protected string path_sign_up = "/auth";
    protected string path_sign_in = "/auth/sign_in";
    protected string path_validate_token = "/auth/validate_token";
    protected string path_reset = "/auth/password";
    protected string path_top = "/api/users/top";
    protected string path_rich = "/api/users/rich";
    protected string path_hall = "/api/users/hall";
    protected string path_get_info = "/api/users/info";
    protected string path_get_rating = "/api/users/rating";
    protected string path_preferences = "/api/users/preferences";
    protected string path_current_games = "/api/users/current_games";
    protected string path_get_chips = "/api/users/chips";
    protected string path_get_coins = "/api/users/coins";
    protected string path_recharge_chips = "/api/users/recharge_chips";
    protected string path_recharge_coins = "/api/users/recharge_coins";
    protected string path_users_booster = "/api/users/booster";
    protected string path_users_boosters = "/api/users/boosters";
    protected string path_orders = "/api/users/orders";
    protected string path_country = "/api/users/country";
    protected string path_avatar = "/api/users/avatar";
    protected string path_prepare_game = "/api/game/prepare_game";
    protected string path_recover_game = "/api/game/recover";
    protected string path_podium = "/api/game/podium";
    protected string path_game_list = "/api/game/list";
    protected string path_room_list = "/api/room/list";
    protected string path_room_join = "/api/room/join";
    protected string path_room_prepare = "/api/room/prepare";
    protected string path_room_start = "/api/room/start";
    protected string path_room_kick = "/api/room/kick";
    protected string path_room_drop = "/api/room/drop";
    protected string path_room_view = "/api/room/view";
    protected string path_room_leave = "/api/room/leave";
    protected string path_room_ready = "/api/room/ready";
    protected string path_product_list = "/api/purchase/list";
    protected string path_booster_list = "/api/purchase/boosters";
    protected string path_purchase_google = "/api/purchase/google";
    protected string path_internal = "/api/purchase/internal";
    /// <summary>
    /// The paths under /api/admin are used by SetPaid, SetVip, SetCoins, SetChips, SetMedal,
    /// SetBot, RecalculatePodium, FinishGame and EatGame. They travel with the same session headers
    /// as every other request made through the helpers.
    /// </summary>
    protected string path_set_paid_tests_only = "/api/admin/paid";
    protected string path_set_vip_tests_only = "/api/admin/vip";
    protected string path_set_chips_tests_only = "/api/admin/chips";
    protected string path_set_coins_tests_only = "/api/admin/coins";
    protected string path_set_medal_tests_only = "/api/admin/medal";
    protected string path_set_bot_tests_only = "/api/admin/bot";
    protected string path_admin_recalculate_podium = "/api/admin/recalculate_podium";
    protected string path_admin_finish_game = "/api/admin/finish_game";
    protected string path_admin_eat_game = "/api/admin/eat_game";
    protected string path_ping = "/api/ping";

    /// <summary>
    /// Read-only forward to the shared preferences. ValidateToken checks it first and skips the
    /// network entirely when it is false.
    /// </summary>
    public bool IsHaveSession
    {
        get
        {
            return Managers.Instance.Preferences.IsHaveSession;
        }
    }

    /// <summary>
    /// The token set is stored in Managers.Instance.Preferences rather than in this object, so any
    /// reader of the preferences sees what is written here. The setter is private, so only the
    /// response handlers in this class replace the session. Each request reads the session anew
    /// when it builds its headers.
    /// </summary>
    public JSession Session
    {
        get
        {
            return Managers.Instance.Preferences.Session;
        }
        private set
        {
            Managers.Instance.Preferences.Session = value;
        }
    }

    /// <summary>
    /// Must run before any request method, since every URL begins with the host stored here. The
    /// cast throws InvalidCastException if args is not an HttpWrapperArgs.
    /// </summary>
    public void Init(ManagerArgs args)
    {
        this._host = ((HttpWrapperArgs)args).Host;

        // The timeouts are set on the static HTTPManager, so they apply to every BestHTTP request
        // in the process, not only to those sent from this class. Connection attempts give up
        // after 5 seconds and whole requests after 10. A timed-out request ends in a state other
        // than Finished, and every handler here turns that into a false callback.
        BestHTTP.HTTPManager.ConnectTimeout = TimeSpan.FromSeconds(5);
        BestHTTP.HTTPManager.RequestTimeout = TimeSpan.FromSeconds(10);
    }

    /// <summary>
    /// Posts registration fields to path_sign_up. On an accepted status it builds a new session
    /// from the reply's headers, stores it and parses the body as a profile. No session headers are
    /// sent. Only 200 or 304 counts as success here, so a 201 reply is reported as failure. The
    /// callback's string is empty on a transport failure and holds the raw body otherwise.
    /// </summary>
    public void GetSessionSignUp(LoginParams loginParams, Action<bool, JSession, UserProfileDTO, string> callback)
    {
        string url = this._host + path_sign_up;

        // Created up front so every failure branch can hand the callback a non-null, unfilled
        // session. The profile stays null on any failure.
        JSession new_session = new JSession();
        UserProfileDTO new_profile = null;

        HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, resp) =>
        {
            // An aborted or timed-out request, or one that hit a connection error, ends in a state
            // other than Finished. The response is not examined in that case.
            if (req.State != HTTPRequestStates.Finished)
            {
                if (callback != null)
                    callback.Invoke(false, new_session, new_profile, string.Empty);

                return;
            }

            if (resp == null)
            {
                if (callback != null)
                    callback.Invoke(false, new_session, new_profile, string.Empty);

                return;
            }

            // On a rejected status the body, if any, is logged and passed on as the fourth
            // argument, so a caller can show the server's own error text.
            if (resp.StatusCode != 200 && resp.StatusCode != 304)
            {
                Debug.LogError("HTTP Error Responce StatusCode: " + resp.StatusCode + (resp.DataAsText != null ? ", responce: " + resp.DataAsText : string.Empty));

                if (callback != null)
                    callback.Invoke(false, new_session, new_profile, resp.DataAsText);

                return;
            }

            // The five auth values arrive as response headers, not in the body. ExtractHeaderValue
            // matches their names case-insensitively and returns an empty string for any missing
            // one, so a reply lacking a header still yields a session with that field empty.
            string access_token = ExtractHeaderValue(resp.Headers, "access-token");
            string uid = ExtractHeaderValue(resp.Headers, "uid");
            string client = ExtractHeaderValue(resp.Headers, "client");
            string expiry = ExtractHeaderValue(resp.Headers, "expiry");
            string token_type = ExtractHeaderValue(resp.Headers, "token-type");

            new_session.AccessToken = access_token;
            new_session.Uid = uid;
            new_session.Client = client;
            new_session.Expiry = expiry;
            new_session.TokenType = token_type;

            // The session is stored before the callback runs, so any request the callback issues
            // already sends the new tokens.
            this.Session = new_session;

            // The profile is parsed from the body of the same reply whose headers produced the
            // session.
            new_profile = new UserProfileDTO(resp.DataAsText);

            if (callback != null)
                callback.Invoke(true, new_session, new_profile, resp.DataAsText);

            return;
        });

        // Only LoginType.ep adds fields; for any other type the POST goes out with no form fields.
        // The same password fills both password and password_confirmation, so the two always
        // match. The photo part is attached only when avatar bytes are given, as avatar.jpg with
        // type image/jpeg.
        switch (loginParams.type)
        {
            case LoginType.ep:
                request.AddField("email", loginParams.email);
                request.AddField("country", loginParams.country);
                request.AddField("password", loginParams.password);
                request.AddField("password_confirmation", loginParams.password);
                request.AddField("screen_name", loginParams.screen_name);
                if (loginParams.avatar != null)
                    request.AddBinaryData("photo", loginParams.avatar, "avatar.jpg", "image/jpeg");

                break;
        }
        // Send returns at once. The handler above runs later, when BestHTTP completes the request.
        request.Send();
    }

    /// <summary>
    /// Sign-in counterpart of GetSessionSignUp. It handles state, status, headers and profile the
    /// same way, but posts to path_sign_in and sends only email and password for LoginType.ep.
    /// </summary>
    public void GetSession(LoginParams loginParams, Action<bool, JSession, UserProfileDTO, string> callback)
    {
        string url = this._host + path_sign_in;

        JSession new_session = new JSession();
        UserProfileDTO new_profile = null;

        HTTPRequest request = new HTTPRequest(new Uri(url), HTTPMethods.Post, (req, resp) =>
        {
            if (req.State != HTTPRequestStates.Finished)
            {
                if (callback != null)
                    callback.Invoke(false, new_session, new_profile, string.Empty);

                return;
            }

            if (resp == null)
            {
                if (callback != null)
                    callback.Invoke(false, new_session, new_profile, string.Empty);

                return;
            }

            if (resp.StatusCode != 200 && resp.StatusCode != 304)
            {
                // This log line always appends the body text, even when it is null, whereas the
                // sign-up log leaves the text out in that case.
                Debug.LogError("HTTP Error Responce StatusCode: " + resp.StatusCode + ", text: " + resp.DataAsText);

                if (callback != null)
                    callback.Invoke(false, new_session, new_profile, resp.DataAsText);

                return;
            }

            string access_token = ExtractHeaderValue(resp.Headers, "access-token");
            string uid = ExtractHeaderValue(resp.Headers, "uid");
            string client = ExtractHeaderValue(resp.Headers, "client");
            string expiry = ExtractHeaderValue(resp.Headers, "expiry");
            string token_type = ExtractHeaderValue(resp.Headers, "token-type");

            new_session.AccessToken = access_token;
            new_session.Uid = uid;
            new_session.Client = client;
            new_session.Expiry = expiry;
            new_session.TokenType = token_type;

            this.Session = new_session;

            new_profile = new UserProfileDTO(resp.DataAsText);

            if (callback != null)
                callback.Invoke(true, new_session, new_profile, resp.DataAsText);

            return;
        });

        switch (loginParams.type)
        {
            case LoginType.ep:
                request.AddField("email", loginParams.email);
                request.AddField("password", loginParams.password);
                break;
        }
        request.Send();
    }

    /// <summary>
    /// Sends the stored session's five values as headers to path_validate_token. The constructor is
    /// given no method, so BestHTTP sends a GET. When the server accepts the tokens, the session is
    /// replaced with the header values it returns and the body is parsed as the profile. Without a
    /// stored session the callback gets false at once and nothing is sent. Every failure passes a
    /// fresh JSession and a null profile.
    /// </summary>
    public void ValidateToken(Action<bool, JSession, UserProfileDTO> callback)
    {
        if (!IsHaveSession)
        {
            if (callback != null)
                callback.Invoke(false, new JSession(), null);
            return;
        }

        string url = this._host + path_validate_token;

        HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            JSession new_session = new JSession();

            // A transport failure and a missing response are handled together here, both before
            // any header is read.
            if (req.State != HTTPRequestStates.Finished || resp == null)
            {
                if (callback != null)
                    callback.Invoke(false, new JSession(), null);
                return;
            }

            // Headers are read before the status check but used only on success. On a rejected
            // status the callback gets the still-empty new_session, and the stored session is left
            // as it was.
            string access_token = ExtractHeaderValue(resp.Headers, "access-token");
            string uid = ExtractHeaderValue(resp.Headers, "uid");
            string client = ExtractHeaderValue(resp.Headers, "client");
            string expiry = ExtractHeaderValue(resp.Headers, "expiry");
            string token_type = ExtractHeaderValue(resp.Headers, "token-type");

            if (resp.StatusCode != 200 && resp.StatusCode != 304)
            {
                Debug.LogError("HTTP Validate Token Error Responce url: " + url + " StatusCode: " + resp.StatusCode + ", Data: " + resp.DataAsText);

                if (callback != null)
                    callback.Invoke(false, new_session, null);

                return;
            }

            new_session.AccessToken = access_token;
            new_session.Uid = uid;
            new_session.Client = client;
            new_session.Expiry = expiry;
            new_session.TokenType = token_type;

            // On an accepted reply the session is replaced whether or not the access-token header
            // came back non-empty. The helpers differ here: they replace it only for a non-empty
            // token.
            this.Session = new_session;

            UserProfileDTO profile = new UserProfileDTO(resp.DataAsText);

            if (callback != null)
                callback.Invoke(true, new_session, profile);

            return;
        });

        // The headers carry the session as it was stored when this method ran. They are set after
        // the handler is built but before Send.
        request.SetHeader("access-token", Session.AccessToken);
        request.SetHeader("uid", Session.Uid);
        request.SetHeader("client", Session.Client);
        request.SetHeader("expiry", Session.Expiry);
        request.SetHeader("token-type", Session.TokenType);

        request.Send();
    }

    public void PutProfileProperties(byte[] avatar, Action<bool, string> callback)
    {
        // The avatar goes as the photo file of a PUT to the sign-up path.

        string url = this._host + path_sign_up;

        // The handler only forwards the helper's result. The PUT helper passes null text on every
        // failure, so the false branch always hands null to the callback.
        SendSimplePutRequest(url, (success, response) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, response);
                return;
            }

            if (callback != null)
                callback.Invoke(true, response);
            return;

        }, null, null, "photo", avatar);
    }

    /// <summary>
    /// Posts email and redirect_url to path_reset. The POST helper gives null text on any failure,
    /// so the body text reaches the callback only on success.
    /// </summary>
    public void ResetPassword(string email, string redirectUrl, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("email", email);
        fields.Add("redirect_url", redirectUrl);

        string url = this._host + path_reset;

        SendSimplePostRequest(url, (success, response) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, response);
                return;
            }

            if (callback != null)
                callback.Invoke(true, response);
            return;

        }, fields, null, null, null);
    }

    /// <summary>
    /// Fetches path_top with an empty field set. Failure yields an empty Top20DTO from its
    /// parameterless constructor rather than null, so callers get a non-null object either way.
    /// Success parses the body text.
    /// </summary>
    public void GetTop(Action<bool, Top20DTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_top;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new Top20DTO());
                return;
            }

            Top20DTO top = new Top20DTO(response);

            if (callback != null)
                callback.Invoke(true, top);
            return;

        }, fields);
    }

    /// <summary>
    /// Same flow and DTO type as GetTop, sent to path_rich instead.
    /// </summary>
    public void GetRich(Action<bool, Top20DTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_rich;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new Top20DTO());
                return;
            }

            Top20DTO top = new Top20DTO(response);

            if (callback != null)
                callback.Invoke(true, top);
            return;

        }, fields);
    }

    /// <summary>
    /// Sends league and division as fields, with the division as its decimal string, so 3 becomes
    /// "3". Failure yields an empty HallOfFameDTO rather than null.
    /// </summary>
    public void GetHall(string league, int division, Action<bool, HallOfFameDTO> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("league", league);
        fields.Add("division", division.ToString());

        string url = this._host + path_hall;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new HallOfFameDTO());
                return;
            }

            HallOfFameDTO hall = new HallOfFameDTO(response);

            if (callback != null)
                callback.Invoke(true, hall);
            return;

        }, fields);

    }

    /// <summary>
    /// Failure yields an empty UsersInfo. Success builds one from the body text.
    /// </summary>
    public void GetInfo(Action<bool, UsersInfo> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_get_info;

        SendSimpleGetRequest(url, (success, response, data) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, new UsersInfo());
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, new UsersInfo(response));
                return;

            }, fields);
    }

    /// <summary>
    /// The user_id field is added only when an id is given. With null or empty, no user field goes
    /// out and the request carries only the session headers.
    /// </summary>
    public void GetRating(Action<bool, UserRating> callback, string user_id = null)
    {
        var fields = new Dictionary<string, string>();
        if (!string.IsNullOrEmpty(user_id))
            fields.Add("user_id", user_id);

        string url = this._host + path_get_rating;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new UserRating());
                return;
            }

            if (callback != null)
                callback.Invoke(true, new UserRating(response));
            return;

        }, fields);
    }

    /// <summary>
    /// Failure gives the callback null, not an empty OrderListDTO, so callers must check the flag
    /// before using the value.
    /// </summary>
    public void GetOrders(Action<bool, OrderListDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_orders;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            if (callback != null)
                callback.Invoke(true, new OrderListDTO(response));
            return;

        }, fields);
    }

    /// <summary>
    /// Passes the body through unparsed. On a rejected status the GET helper supplies the error
    /// body, so the false branch can carry server text. A transport failure gives null.
    /// </summary>
    public void GetPreferences(Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_preferences;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, response);
                return;
            }

            if (callback != null)
                callback.Invoke(true, response);
            return;

        }, fields);
    }

    /// <summary>
    /// A null or empty value returns at once, without sending anything and without invoking the
    /// callback. A caller that waits on the callback gets no answer in that case.
    /// </summary>
    public void SetPreferences(string value, Action<bool, string> callback)
    {
        if (string.IsNullOrEmpty(value))
            return;

        var fields = new Dictionary<string, string>();
        fields.Add("data", value);

        string url = this._host + path_preferences;

        SendSimplePostRequest(url, (success, result) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, result);
                return;
            }

            if (callback != null)
                callback.Invoke(true, result);
            return;

        }, fields, null, null, null);
    }

    /// <summary>
    /// Posts game_id to the admin eat_game path. The helper's other optional parameters take their
    /// defaults, which match the explicit nulls passed elsewhere.
    /// </summary>
    public void EatGame(string gameid, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("game_id", gameid);

        string url = this._host + path_admin_eat_game;

        SendSimplePostRequest(url, (success, response) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, response);
                return;
            }

            if (callback != null)
                callback.Invoke(true, response);
            return;


        }, fields);
    }

    #region Current Games

    /// <summary>
    /// Failure yields null. Success parses the body into a CurrentGamesDTO.
    /// </summary>
    public void GetCurrentGames(Action<bool, CurrentGamesDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_current_games;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            if (callback != null)
                callback.Invoke(true, new CurrentGamesDTO(response));
            return;


        }, fields);
    }

    #endregion

    /// <summary>
    /// Failure yields an empty CurrencyDTO rather than null. Success parses the body.
    /// </summary>
    public void GetCoins(Action<bool, CurrencyDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_get_coins;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new CurrencyDTO());
                return;
            }

            if (callback != null)
                callback.Invoke(true, new CurrencyDTO(response));
            return;

        }, fields);

    }

    /// <summary>
    /// Sent as a GET like GetCoins, not as a POST. The reply is parsed into a CurrencyDTO the same
    /// way, and failure gives an empty one.
    /// </summary>
    public void RechargeCoins(Action<bool, CurrencyDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_recharge_coins;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new CurrencyDTO());
                return;
            }

            if (callback != null)
                callback.Invoke(true, new CurrencyDTO(response));
            return;

        }, fields);

    }

    /// <summary>
    /// Same flow as GetCoins, against path_get_chips.
    /// </summary>
    public void GetChips(Action<bool, CurrencyDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_get_chips;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new CurrencyDTO());
                return;
            }

            if (callback != null)
                callback.Invoke(true, new CurrencyDTO(response));
            return;

        }, fields);

    }

    /// <summary>
    /// Sent as a GET like GetChips. It returns a CurrencyDTO parsed from the reply, or an empty one
    /// on failure.
    /// </summary>
    public void RechargeChips(Action<bool, CurrencyDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_recharge_chips;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new CurrencyDTO());
                return;
            }

            if (callback != null)
                callback.Invoke(true, new CurrencyDTO(response));
            return;

        }, fields);

    }

    /// <summary>
    /// Posts the country as the field name. On failure the callback gets null text.
    /// </summary>
    public void SetCountry(string country, Action<bool, string> callback)
    {
        string url = this._host + path_country;

        var fields = new Dictionary<string, string>();
        fields.Add("name", country);

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;

            }, fields, null, null, null);
    }

    /// <summary>
    /// Sends the bytes as the binary part named image, with no form fields. The POST helper
    /// attaches a binary part whenever the field name is non-null. Failure reports null text.
    /// </summary>
    public void SetAvatar(byte[] avatarData, Action<bool, string> callback)
    {
        string url = this._host + path_avatar;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;

            }, null, null, "image", avatarData);
    }

    #region UsersBoosters

    /// <summary>
    /// Passes null fields, so the GET helper adds none. Failure gives null, and success parses a
    /// UsersBoosterDTO.
    /// </summary>
    public void GetUserBoosters(Action<bool, UsersBoosterDTO> callback)
    {
        string url = this._host + path_users_boosters;

        SendSimpleGetRequest(url, (success, response, data) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, new UsersBoosterDTO(response));
                return;

            }, null);
    }

    /// <summary>
    /// Posts booster and slot. On success the reply is parsed into a UsersBoosterDTO, the same type
    /// GetUserBoosters returns. Failure gives null.
    /// </summary>
    public void ActivateBooster(string boosterId, string slot, Action<bool, UsersBoosterDTO> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("booster", boosterId);
        fields.Add("slot", slot);

        string url = this._host + path_users_booster;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, new UsersBoosterDTO(response));
                return;

            }, fields, null, null, null);
    }

    #endregion

    /// <summary>
    /// The query string is built into the URL instead of being sent as fields. A bool concatenates
    /// as True or False, so type 2 with shortGame true gives path_prepare_game followed by
    /// "?type=2&amp;short=True".
    /// </summary>
    public void PrepareGame(int type, bool shortGame, Action<bool, PrepareGameDTO> callback)
    {
        string url = this._host + path_prepare_game + "?type=" + type + "&short=" + shortGame;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            // On a rejected status the GET helper passes the error body, which is parsed into a
            // PrepareGameDTO so the caller can read the server's answer despite the false flag.
            // Only a transport failure or missing response, where the text is null, yields a null
            // DTO.
            if (!success)
            {
                if (callback != null)
                {
                    if (response != null)
                    {
                        callback.Invoke(false, new PrepareGameDTO(response));
                    }
                    else
                    {
                        callback.Invoke(false, null);
                    }
                }
                return;
            }

            PrepareGameDTO res = new PrepareGameDTO(response);

            if (callback != null)
                callback.Invoke(true, res);
            return;

        }, null);
    }

    /// <summary>
    /// Reads the reply body as a plain integer. Failure reports -1.
    /// </summary>
    public void RecoverGame(string gameid, Action<bool, int> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("game_id", gameid); ;

        string url = this._host + path_recover_game;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, -1);
                return;
            }

            // int.TryParse sets its out value to 0 when parsing fails. A non-numeric body
            // therefore reports success with 0, not -1, while a body of "45" gives 45.
            int timeout = -1;
            int.TryParse(response, out timeout);

            if (callback != null)
                callback.Invoke(true, timeout);
            return;


        }, fields);
    }

    /// <summary>
    /// Unlike the other getters, it parses the body with SimpleJSON first and builds the PodiumDTO
    /// from the resulting JSONNode. The success flag is forwarded unchanged, and failure gives
    /// null.
    /// </summary>
    public void GetPodium(string gameid, string userid, Action<bool, PodiumDTO> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("game_id", gameid);
        fields.Add("user_id", userid);

        string url = this._host + path_podium;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (success)
            {
                JSONNode json = JSONNode.Parse(response);

                if (callback != null)
                    callback.Invoke(success, new PodiumDTO(json));
            }
            else
            {
                if (callback != null)
                    callback.Invoke(success, null);
            }
            return;


        }, fields);
    }

    /// <summary>
    /// Failure yields an empty GameListDTO rather than null. Success parses the body.
    /// </summary>
    public void GetGameList(Action<bool, GameListDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_game_list;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (success)
            {
                if (callback != null)
                    callback.Invoke(success, new GameListDTO(response));
            }
            else
            {
                if (callback != null)
                    callback.Invoke(success, new GameListDTO());
            }
            return;


        }, fields);
    }

    /// <summary>
    /// type, bid and isShort go out as strings, the bool as True or False. The password field is
    /// left out when empty, so an empty password and no password look the same to the server.
    /// </summary>
    public void PrepareRoom(int type, string name, int bid, bool isShort, string password, Action<bool, RoomPrepareDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("type", type.ToString());
        fields.Add("name", name);
        fields.Add("bid", bid.ToString());
        fields.Add("short", isShort.ToString());
        if (!string.IsNullOrEmpty(password))
            fields.Add("password", password);

        string url = this._host + path_room_prepare;

        SendSimplePostRequest(url, (success, response) =>
        {
            if (!success)
            {
                // Any failure text is logged before the callback gets an empty RoomPrepareDTO
                // rather than null.
                if (response != null)
                    Debug.Log("PrepareRoom error: " + response);
                if (callback != null)
                    callback.Invoke(false, new RoomPrepareDTO());
                return;
            }

            if (callback != null)
                callback.Invoke(true, new RoomPrepareDTO(response));
            return;


        }, fields, null, null, null);
    }

    /// <summary>
    /// Failure yields null. Success parses the body into a RoomListDTO.
    /// </summary>
    public void GetRoomList(Action<bool, RoomListDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_room_list;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            if (callback != null)
                callback.Invoke(true, new RoomListDTO(response));
            return;


        }, fields);
    }

    /// <summary>
    /// Sends room_id as a field. It passes the raw body text on success and null on failure.
    /// </summary>
    public void RoomView(string room_id, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("room_id", room_id);

        string url = this._host + path_room_view;

        SendSimpleGetRequest(url, (success, response, data) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields);
    }

    /// <summary>
    /// As in PrepareRoom, the password field is sent only when non-empty. Failure yields an empty
    /// RoomJoinDTO rather than null.
    /// </summary>
    public void JoinRoom(string room_id, string password, Action<bool, RoomJoinDTO> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("room_id", room_id);
        if(!string.IsNullOrEmpty(password))
            fields.Add("password", password);

        string url = this._host + path_room_join;

        SendSimplePostRequest(url, (success, response) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, new RoomJoinDTO());
                return;
            }

            if (callback != null)
                callback.Invoke(true, new RoomJoinDTO(response));
            return;


        }, fields, null, null, null);
    }

    /// <summary>
    /// Posts room_id and forwards the raw reply. Failure gives null text.
    /// </summary>
    public void StartRoom(string room_id, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("room_id", room_id);

        string url = this._host + path_room_start;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields, null, null, null);
    }

    /// <summary>
    /// Posts both room_id and user_id. Success forwards the raw body, and failure gives null.
    /// </summary>
    public void KickFromRoom(string room_id, string user_id, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("room_id", room_id);
        fields.Add("user_id", user_id);

        string url = this._host + path_room_kick;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields, null, null, null);
    }

    /// <summary>
    /// Same shape as StartRoom, sent to path_room_drop.
    /// </summary>
    public void DropRoom(string room_id, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("room_id", room_id);

        string url = this._host + path_room_drop;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields, null, null, null);
    }

    /// <summary>
    /// Same shape as StartRoom, sent to path_room_leave.
    /// </summary>
    public void LeaveRoom(string room_id, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("room_id", room_id);

        string url = this._host + path_room_leave;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields, null, null, null);
    }

    /// <summary>
    /// Forwards the response on failure as well, but the POST helper supplies null there, so the
    /// false callback carries null.
    /// </summary>
    public void RoomReady(string room_id, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("room_id", room_id);

        string url = this._host + path_room_ready;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, response);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields, null, null, null);

    }

    /// <summary>
    /// Passes null fields. Failure yields null, and success parses a ProductListDTO from the body.
    /// </summary>
    public void GetProductList(Action<bool, ProductListDTO> callback)
    {
        string url = this._host + path_product_list;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            ProductListDTO purchaseList = new ProductListDTO(response);

            if (callback != null)
                callback.Invoke(true, purchaseList);
            return;


        }, null);
    }

    /// <summary>
    /// Failure yields null. Success parses a PurchaseBoosterDTO from the body.
    /// </summary>
    public void GetBoosterList(Action<bool, PurchaseBoosterDTO> callback)
    {
        string url = this._host + path_booster_list;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            if (callback != null)
                callback.Invoke(true, new PurchaseBoosterDTO(response));
            return;


        }, null);
    }

    /// <summary>
    /// Posts the product and purchase strings. Failure reports null text, and success forwards the
    /// body.
    /// </summary>
    public void PurchaseGoogle(string product, string purchase, Action<bool, string> callback, string args = null)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("product", product);
        fields.Add("purchase", purchase);
        // The game_id field is added only for the "eat_score" and "recover_promo" products. For
        // other products args only appears in the log line.
        if (args != null)
        {
            if (product.Equals("eat_score") || product.Equals("recover_promo"))
                fields.Add("game_id", args);
        }

        // The literal text "null" is used only in the log line below, so a missing args still
        // prints something readable.
        string game_id = args != null ? args : "null";

        Debug.Log(string.Format("PurchaseGoogle. product: {0}, purchase: {1}, game_id: {2}", product, purchase, game_id));

        string url = this._host + path_purchase_google;


        SendSimplePostRequest(url, (success, response) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            if (callback != null)
                callback.Invoke(true, response);
            return;


        }, fields, null, null, null);
    }

    /// <summary>
    /// Posts a single product field to path_internal. Failure forwards the helper's text, which is
    /// null.
    /// </summary>
    public void PurchaseVirtualProduct(string product, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        fields.Add("product", product);

        string url = this._host + path_internal;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, response);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields, null, null, null);
    }

    /// <summary>
    /// The empty dictionary adds no fields, so the request carries only the session headers.
    /// </summary>
    public void SetPaid(Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_set_paid_tests_only;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, response);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;

            }, fields, null, null, null);
    }

    /// <summary>
    /// Same shape as SetPaid, sent to path_set_vip_tests_only.
    /// </summary>
    public void SetVip(Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_set_vip_tests_only;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, response);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;

            }, fields, null, null, null);
    }

    /// <summary>
    /// The amount goes out as its decimal string, so -5 becomes "-5".
    /// </summary>
    public void SetCoins(int amount, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("amount", amount.ToString());

        string url = this._host + path_set_coins_tests_only;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, response);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;

            }, fields, null, null, null);
    }

    /// <summary>
    /// Same shape as SetCoins, sent to path_set_chips_tests_only.
    /// </summary>
    public void SetChips(int amount, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("amount", amount.ToString());

        string url = this._host + path_set_chips_tests_only;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, response);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;

            }, fields, null, null, null);
    }

    /// <summary>
    /// Posts the codename as given. The result is forwarded as raw text.
    /// </summary>
    public void SetMedal(string codename, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("codename", codename);


        string url = this._host + path_set_medal_tests_only;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, response);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;

            }, fields, null, null, null);
    }

    /// <summary>
    /// The bot type goes out as its decimal string.
    /// </summary>
    public void SetBot(int type, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("type", type.ToString());

        string url = this._host + path_set_bot_tests_only;

        SendSimplePostRequest(url, (success, response) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, response);
                return;
            }

            if (callback != null)
                callback.Invoke(true, response);
            return;

        }, fields, null, null, null);
    }

    /// <summary>
    /// Sent as a GET although it asks the server to recalculate. user_id is included only when
    /// non-empty. Failure gives null.
    /// </summary>
    public void RecalculatePodium(string gameid, string userid, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("game_id", gameid);
        if (!string.IsNullOrEmpty(userid))
            fields.Add("user_id", userid);

        string url = this._host + path_admin_recalculate_podium;

        SendSimpleGetRequest(url, (success, response, data) =>
        {
            if (!success)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            if (callback != null)
                callback.Invoke(true, response);
            return;


        }, fields);
    }

    /// <summary>
    /// Posts game_id and table. Failure forwards the helper's text, which is null.
    /// </summary>
    public void FinishGame(string gameid, string table, Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();
        fields.Add("game_id", gameid);
        fields.Add("table", table);

        string url = this._host + path_admin_finish_game;

        SendSimplePostRequest(url, (success, response) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, response);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields, null, null, null);
    }

    #region Ping

    /// <summary>
    /// Sends a GET to path_ping with the session headers. Because the GET helper refreshes the
    /// session from reply headers, a ping can also replace the stored tokens. Failure gives null.
    /// </summary>
    public void Ping(Action<bool, string> callback)
    {
        var fields = new Dictionary<string, string>();

        string url = this._host + path_ping;

        SendSimpleGetRequest(url, (success, response, data) =>
            {
                if (!success)
                {
                    if (callback != null)
                        callback.Invoke(false, null);
                    return;
                }

                if (callback != null)
                    callback.Invoke(true, response);
                return;


            }, fields);
    }

    #endregion

    /// <summary>
    /// Shared GET path. It sends the stored session as headers, adds any fields and reports
    /// success, body text and raw bytes. Statuses 200, 201 and 304 count as success. A rejected
    /// status passes the body text with null bytes, and a transport failure passes null for both.
    /// </summary>
    private void SendSimpleGetRequest(string url, Action<bool, string, byte[]> callback, Dictionary<string, string> fields = null)
    {
        float timeStart = Time.realtimeSinceStartup;

        HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            if (req.State != HTTPRequestStates.Finished)
            {
                if (callback != null)
                    callback.Invoke(false, null, null);
                return;
            }

            if (resp == null)
            {
                if (callback != null)
                    callback.Invoke(false, null, null);

                return;
            }

            // The session is refreshed before the status check, so even an error reply that
            // carries a non-empty access-token replaces the stored session. With an empty
            // access-token the old session stays.
            string access_token = ExtractHeaderValue(resp.Headers, "access-token");
            string uid = ExtractHeaderValue(resp.Headers, "uid");
            string client = ExtractHeaderValue(resp.Headers, "client");
            string expiry = ExtractHeaderValue(resp.Headers, "expiry");
            string token_type = ExtractHeaderValue(resp.Headers, "token-type");

            if (!string.IsNullOrEmpty(access_token))
            {
                // The other four values are taken as returned, even if empty. Only the
                // access-token decides whether the session is replaced.
                this.Session = new JSession(access_token, uid, client, expiry, token_type);
                Debug.Log("new session received");
            }

            if (resp.StatusCode != 200 && resp.StatusCode != 201 && resp.StatusCode != 304)
            {
                Debug.LogError("HTTP Error Responce url: " + url + " StatusCode: " + resp.StatusCode + " responce: " + (resp.DataAsText != null ? resp.DataAsText : "null"));

                if (callback != null)
                    callback.Invoke(false, resp.DataAsText, null);

                return;
            }

            if (callback != null)
                callback.Invoke(true, resp.DataAsText, resp.Data);
        });

        //!!! Attention HEADERS !!!//
        request.SetHeader("access-token", Session.AccessToken);
        // The header strings are copied from Session while the request is built. A session
        // replaced by some other reply after this point does not change this request.
        request.SetHeader("uid", Session.Uid);
        request.SetHeader("client", Session.Client);
        request.SetHeader("expiry", Session.Expiry);
        request.SetHeader("token-type", Session.TokenType);

        // Each pair is added with AddField. Dictionary enumeration order is not specified, so the
        // order of fields in the request is not fixed.
        if (fields != null)
        {
            foreach (var key in fields.Keys)
            {
                request.AddField(key, fields[key]);
            }
        }

        request.Send();
    }

    /// <summary>
    /// Shared POST path, with the same headers, session refresh and accepted statuses as the GET
    /// helper. It reports only success and text, and the text is null on every failure, including
    /// rejected statuses, so callers never receive the server's error body. Optional raw bytes, one
    /// binary part and form fields can all be set on the same request.
    /// </summary>
    private void SendSimplePostRequest(string url, Action<bool, string> callback, Dictionary<string, string> fields = null, byte[] rawData = null, string binaryFieldName = null, byte[] binaryData = null)
    {
        float timeStart = Time.realtimeSinceStartup;

        HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            if (req.State != HTTPRequestStates.Finished)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            if (resp == null)
            {
                if (callback != null)
                    callback.Invoke(false, null);

                return;
            }

            string access_token = ExtractHeaderValue(resp.Headers, "access-token");
            string uid = ExtractHeaderValue(resp.Headers, "uid");
            string client = ExtractHeaderValue(resp.Headers, "client");
            string expiry = ExtractHeaderValue(resp.Headers, "expiry");
            string token_type = ExtractHeaderValue(resp.Headers, "token-type");

            if (!string.IsNullOrEmpty(access_token))
                this.Session = new JSession(access_token, uid, client, expiry, token_type);

            if (resp.StatusCode != 200 && resp.StatusCode != 201 && resp.StatusCode != 304)
            {
                Debug.LogError("HTTP Error Responce url: " + url + " StatusCode: " + resp.StatusCode + ", text: " + resp.DataAsText);

                if (callback != null)
                {
                    // The elapsed time since the request was built is logged only for rejected
                    // statuses, and only when a callback exists.
                    Debug.Log("Request to " + url + ". time : " + (Time.realtimeSinceStartup - timeStart));
                    callback.Invoke(false, null);
                }


                return;
            }

            if (callback != null)
                callback.Invoke(true, resp.DataAsText);
            return;
        });

        //!!! Attention HEADERS !!!//
        request.SetHeader("access-token", Session.AccessToken);
        request.SetHeader("uid", Session.Uid);
        request.SetHeader("client", Session.Client);
        request.SetHeader("expiry", Session.Expiry);
        request.SetHeader("token-type", Session.TokenType);

        // The constructor without a method gives a GET, so the method is switched to POST here,
        // before Send.
        request.MethodType = BestHTTP.HTTPMethods.Post;
        // This Content-Type is set on every POST, whatever mix of raw data, binary part and fields
        // follows.
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");

        if (rawData != null)
        {
            request.RawData = rawData;
        }

        // The binary part is added whenever its field name is given, whether or not data was
        // passed.
        if (binaryFieldName != null)
        {
            request.AddBinaryData(binaryFieldName, binaryData);
        }

        if (fields != null)
        {
            foreach (var key in fields.Keys)
                request.AddField(key, fields[key]);
        }

        request.Send();
    }

    /// <summary>
    /// PUT counterpart of the POST helper, with the same headers, session refresh, accepted
    /// statuses and null text on failure. It writes no timing log, and it adds a binary part only
    /// when both the name and the data are non-null.
    /// </summary>
    private void SendSimplePutRequest(string url, Action<bool, string> callback, Dictionary<string, string> fields = null, byte[] rawData = null, string binaryFieldName = null, byte[] binaryData = null)
    {
        HTTPRequest request = new HTTPRequest(new Uri(url), (req, resp) =>
        {
            if (req.State != HTTPRequestStates.Finished)
            {
                if (callback != null)
                    callback.Invoke(false, null);
                return;
            }

            if (resp == null)
            {
                if (callback != null)
                    callback.Invoke(false, null);

                return;
            }

            string access_token = ExtractHeaderValue(resp.Headers, "access-token");
            string uid = ExtractHeaderValue(resp.Headers, "uid");
            string client = ExtractHeaderValue(resp.Headers, "client");
            string expiry = ExtractHeaderValue(resp.Headers, "expiry");
            string token_type = ExtractHeaderValue(resp.Headers, "token-type");

            if (!string.IsNullOrEmpty(access_token))
                this.Session = new JSession(access_token, uid, client, expiry, token_type);

            if (resp.StatusCode != 200 && resp.StatusCode != 201 && resp.StatusCode != 304)
            {
                Debug.LogError("HTTP Error Responce url: " + url + " StatusCode: " + resp.StatusCode + ", text: " + resp.DataAsText);

                if (callback != null)
                    callback.Invoke(false, null);

                return;
            }

            if (callback != null)
                callback.Invoke(true, resp.DataAsText);
            return;
        });

        //!!! Attention HEADERS !!!//
        request.SetHeader("access-token", Session.AccessToken);
        request.SetHeader("uid", Session.Uid);
        request.SetHeader("client", Session.Client);
        request.SetHeader("expiry", Session.Expiry);
        request.SetHeader("token-type", Session.TokenType);

        request.MethodType = BestHTTP.HTTPMethods.Put;
        request.SetHeader("Content-Type", "application/json; charset=UTF-8");
       
        if (rawData != null)
        {
            request.RawData = rawData;
        }

        if (binaryData != null && binaryFieldName != null)
        {
            request.AddBinaryData(binaryFieldName, binaryData);
        }

        if (fields != null)
        {
            foreach (var key in fields.Keys)
                request.AddField(key, fields[key]);
        }

        request.Send();

    }

    /// <summary>
    /// Finds a header whose lowercased name equals the argument and joins all of its values with no
    /// separator, so values "a" and "b" give "ab". Only the dictionary keys are lowercased, so the
    /// argument must already be lowercase to match. When several keys match, the last one
    /// enumerated wins. A missing header yields an empty string, which the helpers treat as "no new
    /// session".
    /// </summary>
    protected string ExtractHeaderValue(Dictionary<string, List<string>> headers, string header)
    {
        List<string> values = null;
        string tmpKey = null;
        foreach (var key in headers.Keys)
        {
            if (key.ToLower().Equals(header))
                tmpKey = key;
        }

        if (tmpKey == null)
            return string.Empty;

        if (headers.TryGetValue(tmpKey, out values))
        {
            string result = string.Empty;
            foreach (string value in values)
            {
                result += value;
            }
            return result;
        }

        return string.Empty;
    }

    /// <summary>
    /// Logs every value of every header on its own line, so a header with three values produces
    /// three lines.
    /// </summary>
    private void ShowHeaders(Dictionary<string, List<string>> headers)
    {
        foreach (string key in headers.Keys)
        {
            foreach (string val in headers[key])
            {
                Debug.Log("key: " + key + ", value: " + val);
            }
        }
    }
}
