// Stand-in for the game server's routing glue: runs an async handler and writes the answer it returns.
namespace StandInServer;

public static class Handler
{
    public static RequestDelegate Of(Func<HttpContext, Task<IResult>> handler)
    {
        return async context =>
        {
            IResult result = await handler(context);
            await result.ExecuteAsync(context);
        };
    }

    public static RequestDelegate Signed(Func<User, IResult> handler)
    {
        return Of(context => WithUser(context, user => Task.FromResult(handler(user))));
    }

    public static RequestDelegate Signed(Func<User, Fields, IResult> handler)
    {
        return SignedAsync((user, fields) => Task.FromResult(handler(user, fields)));
    }

    public static RequestDelegate SignedAsync(Func<User, Fields, Task<IResult>> handler)
    {
        return Of(context => WithUser(context, async user => await handler(user, await Fields.Read(context))));
    }

    private static Task<IResult> WithUser(HttpContext context, Func<User, Task<IResult>> handler)
    {
        User user = Sessions.Authorize(context);
        return user == null ? Task.FromResult(Reply.Unauthorized()) : handler(user);
    }
}
