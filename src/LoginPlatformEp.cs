/*
 * Email-and-password login platform. It forces the request type to ep, forwards sign-up and
 * sign-in to the HTTP wrapper, and passes the result on to the caller's callback when one is
 * given.
 */
using System;

public class LoginPlatformEp : ILoginPlatform
{
    public void GetSessionSignUp(LoginParams loginParams, Action<bool, JSession, UserProfileDTO, string> callback)
    {
        loginParams.type = LoginType.ep;

        Managers.Instance.HttpWrapper.GetSessionSignUp(loginParams, (success, session, profile, responce) =>
        {
            if (callback != null)
                callback(success, session, profile, responce);
        });
    }

    public void GetSession(LoginParams loginParams, Action<bool, JSession, UserProfileDTO, string> callback)
    {
        loginParams.type = LoginType.ep;

        Managers.Instance.HttpWrapper.GetSession(loginParams, (success, session, profile, responce) =>
        {
            if (callback != null)
                callback(success, session, profile, responce);
        });
    }

    /// <summary>
    /// Always reports signed in, and SignOut does nothing.
    /// </summary>
    public bool IsSocialSignedIn()
    {
        return true;
    }

    public void SignOut()
    {
    }
}
