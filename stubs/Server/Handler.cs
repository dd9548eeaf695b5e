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
}
