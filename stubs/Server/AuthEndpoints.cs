// Stand-in for the game server's devise auth paths: sign-up, sign-in, token validation, password reset and account update.
using System.Text.Json.Nodes;

namespace StandInServer;

public static class AuthEndpoints
{
    public static void Map(WebApplication app)
    {
        app.MapPost("/auth", Handler.Of(SignUp));
        app.MapPost("/auth/sign_in", Handler.Of(SignIn));
        app.MapGet("/auth/validate_token", Validate);
        app.MapPost("/auth/password", Handler.Of(ResetPassword));
        app.MapPut("/auth", Handler.SignedAsync(Update));
        app.MapPatch("/auth", Handler.SignedAsync(Update));
    }

    private static async Task<IResult> SignUp(HttpContext context)
    {
        Fields fields = await Fields.Read(context);
        string email = (fields["email"] ?? "").Trim();
        string password = fields["password"] ?? "";
        List<string> messages = new List<string>();
        JsonObject errors = new JsonObject();
        // Any text that contains '@' passes here, such as "a@", while Devise's default email check
        // needs characters on both sides of a single '@' and no spaces.
        if (email.Length == 0 || !email.Contains('@'))
        {
            errors["email"] = new JsonArray("is not an email");
            messages.Add("Email is not an email");
        }
        else if (Store.Instance.FindUserByEmail(email) != null)
        {
            errors["email"] = new JsonArray("has already been taken");
            messages.Add("Email has already been taken");
        }
        if (password.Length < 6)
        {
            errors["password"] = new JsonArray("is too short (minimum is 6 characters)");
            messages.Add("Password is too short (minimum is 6 characters)");
        }
        else if (fields["password_confirmation"] != null && fields["password_confirmation"] != password)
        {
            errors["password_confirmation"] = new JsonArray("doesn't match Password");
            messages.Add("Password confirmation doesn't match Password");
        }
        if (messages.Count > 0)
        {
            JsonArray full = new JsonArray();
            foreach (string message in messages)
            {
                full.Add(message);
            }
            errors["full_messages"] = full;
            return Reply.Json(new JsonObject { ["status"] = "error", ["errors"] = errors }, 422);
        }

        Store store = Store.Instance;
        User user = new User();
        lock (store.Lock)
        {
            user.Id = store.NewId("u");
            user.Email = email;
            user.Password = password;
            user.ScreenName = fields.Has("screen_name") ? fields["screen_name"] : email.Split('@')[0];
            user.Country = fields.Has("country") ? fields["country"] : "RUS";
            user.Points = Ladder.Min(user);
            user.Online = true;
            store.Users.Add(user);
        }
        IFormFile photo = fields.File("photo");
        if (photo != null && photo.Length > 0)
        {
            string path = await Uploads.Save(photo, user.Id);
            lock (store.Lock)
            {
                user.Photo = path;
            }
        }
        string client = Sessions.Issue(user, context.Request.Headers["client"].ToString());
        Sessions.WriteHeaders(context, user, client);
        lock (store.Lock)
        {
            JsonObject profile = UserJson.Profile(user);
            profile["status"] = "success";
            return Reply.Json(profile);
        }
    }

    private static async Task<IResult> SignIn(HttpContext context)
    {
        Fields fields = await Fields.Read(context);
        User user = Store.Instance.FindUserByEmail(fields["email"]);
        if (user == null || user.Password == null || user.Password != fields["password"])
        {
            return Reply.Json(new JsonObject { ["success"] = false, ["errors"] = new JsonArray("Invalid login credentials. Please try again.") }, 401);
        }
        string client = Sessions.Issue(user, null);
        Sessions.WriteHeaders(context, user, client);
        lock (Store.Instance.Lock)
        {
            user.Online = true;
            return Reply.Json(UserJson.Profile(user));
        }
    }

    private static IResult Validate(HttpContext context)
    {
        User user = Sessions.Authorize(context);
        if (user == null)
        {
            return Reply.Json(new JsonObject { ["success"] = false, ["errors"] = new JsonArray("Invalid login credentials") }, 401);
        }
        lock (Store.Instance.Lock)
        {
            user.Online = true;
            JsonObject profile = UserJson.Profile(user);
            profile["success"] = true;
            return Reply.Json(profile);
        }
    }

    private static async Task<IResult> ResetPassword(HttpContext context)
    {
        Fields fields = await Fields.Read(context);
        string email = fields["email"] ?? "";
        if (email.Length == 0)
        {
            return Reply.Json(new JsonObject { ["success"] = false, ["errors"] = new JsonArray("You must provide an email address.") }, 401);
        }
        if (Store.Instance.FindUserByEmail(email) == null)
        {
            return Reply.Json(new JsonObject { ["success"] = false, ["errors"] = new JsonArray("Unable to find user with email '" + email + "'.") }, 404);
        }
        // Replies with success but sends no email, unlike devise_token_auth, which mails reset
        // instructions to the address.
        return Reply.Json(new JsonObject { ["success"] = true, ["message"] = "An email has been sent to '" + email + "' containing instructions for resetting your password." });
    }

    private static async Task<IResult> Update(User user, Fields fields)
    {
        string password = fields["password"];
        // A password shorter than six characters gets the same "doesn't match" message here,
        // whereas Devise validation reports it as too short.
        if (password != null && (password.Length < 6 || (fields["password_confirmation"] != null && fields["password_confirmation"] != password)))
        {
            return Reply.Json(new JsonObject { ["status"] = "error", ["errors"] = new JsonObject { ["full_messages"] = new JsonArray("Password confirmation doesn't match Password") } }, 422);
        }
        IFormFile photo = fields.File("photo") ?? fields.File("image");
        string photoPath = photo != null && photo.Length > 0 ? await Uploads.Save(photo, user.Id) : null;
        lock (Store.Instance.Lock)
        {
            if (password != null)
            {
                user.Password = password;
            }
            if (fields.Has("country"))
            {
                user.Country = fields["country"];
            }
            if (fields.Has("screen_name"))
            {
                user.ScreenName = fields["screen_name"];
            }
            if (photoPath != null)
            {
                user.Photo = photoPath;
            }
            JsonObject profile = UserJson.Profile(user);
            profile["status"] = "success";
            return Reply.Json(profile);
        }
    }
}
