using System;

/// <summary>
/// A way of signing in that gets a session and the user's profile.
/// </summary>
public interface ILoginPlatform
{
    void GetSessionSignUp(LoginParams loginParams, Action<bool, JSession, UserProfileDTO, string> callback);
    void GetSession(LoginParams loginParams, Action<bool, JSession, UserProfileDTO, string> callback);
}
