/*
 * Handles sign-in for the game. Init revalidates a stored session, and SignIn or SignUp request a
 * new session through a LoginPlatformEp. Every request ends in OnPassedAuthorization or
 * OnFailedAuthorization, which clear the busy flag, set the signed-in state and raise the matching
 * event. On success the profile is saved to the preferences, and the WebSocket wrapper receives
 * the session and connects before any listener is notified.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoginManager : MonoBehaviour, IManager
{
    /// <summary>
    /// True from the start of a login request until its result arrives. SignIn and SignUp return
    /// without doing anything while it is set.
    /// </summary>
    public bool IsBusy
    {
        get { return _isBusy; }
        private set { _isBusy = value; }
    }

    public bool IsSignedIn
    {
        get { return _isSignedIn; }
    }
    
    public Action PassedAuthorization;
    public Action FailedAuthorization;
    
    private ILoginPlatform _loginPlatform;
    private LoginParams _loginParams;

    private bool _isBusy;
    private bool _isSignedIn;
    
    /// <summary>
    /// Args are not read. With no stored session the manager stays idle and signed out until SignIn
    /// or SignUp is called.
    /// </summary>
    public void Init(ManagerArgs args)
    {
        _isSignedIn = false;
        
        if (Managers.Instance.Preferences.IsHaveSession)
        {
            IsBusy = true;
            Managers.Instance.HttpWrapper.ValidateToken(ValidateTokenResult);
        }
    }
    
    /// <summary>
    /// Callback for the token check started in Init. A failure shows no popup; it only raises the
    /// failure event.
    /// </summary>
    private void ValidateTokenResult(bool success, JSession session, UserProfileDTO profile)
    {
        if (success)
        {
            Managers.Instance.Preferences.UserProfile = profile.UserProfile;

            // The session goes to the wrapper before Connect is called, which is the same order
            // both sign-in paths use.
            Managers.Instance.WsWrapper.SetSession(session);
            Managers.Instance.WsWrapper.Connect();
            
            OnPassedAuthorization();
        }
        else
        {
            OnFailedAuthorization();
        }
    }

    public void SignIn(LoginType loginType, string email = null, string password = null)
    {
        if (IsBusy)
            return;
        
        IsBusy = true;
        
        _loginPlatform = new LoginPlatformEp();
        // Only the fields needed for this request are filled; LoginPlatformEp later overwrites
        // type.
        _loginParams = new LoginParams{type = loginType, email = email, password = password};
        
        GetSession();
    }

    public void SignUp(LoginType loginType, String screenName, string email = null, string password = null, string country = null, byte[] avatar = null)
    {
        if (IsBusy)
            return;
        
        IsBusy = true;
        
        _loginPlatform = new LoginPlatformEp();
        _loginParams = new LoginParams{type = loginType, screen_name = screenName, email = email, password = password, country = country, avatar = avatar};
        
        GetSessionSignUp();
    }
    
    /// <summary>
    /// Does nothing, so IsSignedIn keeps its current value.
    /// </summary>
    public void SignOut()
    {
    }
    
    private void GetSessionSignUp()
    {
        Debug.Log("GetSocialAccessToken SignUp");
        
        _loginPlatform.GetSessionSignUp(_loginParams, (success, session, profile, responce) =>
        {
            if (!success)
            {
                if (PopupController.instance != null)
                {
                    // The popup is chosen by a substring match on the raw server response text,
                    // and any other failure gets the generic error popup. With no PopupController
                    // present the popup is skipped, but the failure event still fires.
                    if (responce.Contains("Email has already been taken"))
                    {
                        PopupController.instance.ShowPopup(PopupType.LoginError02); // данный email уже зарегистрирован в системе
                    }
                    else
                    {
                        PopupController.instance.ShowPopup(PopupType.LoginError01); // ошибка входа. Проверьте правильность введенных данных.
                    } 
                }
                
                OnFailedAuthorization();
                return;
            }

            Managers.Instance.Preferences.UserProfile = profile.UserProfile;
            
            Managers.Instance.WsWrapper.SetSession(session);
            Managers.Instance.WsWrapper.Connect();
            OnPassedAuthorization();
        });
    }

    private void GetSession()
    {
        _loginPlatform.GetSession(_loginParams, (success, session, profile, responce) =>
        {
            if (!success)
            {
                if (PopupController.instance != null)
                {
                    // Wrong credentials get their own popup, and this depends on the server's
                    // exact wording of the response.
                    if (responce.Contains("Invalid login credentials"))
                    {
                        PopupController.instance.ShowPopup(PopupType.LoginError03);
                    }
                    else
                    {
                        PopupController.instance.ShowPopup(PopupType.LoginError01);
                    }
                }
                
                OnFailedAuthorization();
                return;
            }

            Managers.Instance.Preferences.UserProfile = profile.UserProfile;

            Managers.Instance.WsWrapper.SetSession(session);
            Managers.Instance.WsWrapper.Connect();
            OnPassedAuthorization();
        });
    }
    
    /// <summary>
    /// Subclasses may override this. State is updated before listeners run, so handlers see
    /// IsSignedIn true and IsBusy false.
    /// </summary>
    protected virtual void OnPassedAuthorization()
    {
        JDebug.Log("OnPassedAuthorization");
        
        _isSignedIn = true;
        IsBusy = false;

        if (PassedAuthorization != null)
        {
            PassedAuthorization();
        }
    }

    protected virtual void OnFailedAuthorization()
    {
        Debug.Log("OnFailedAuthorization");
        
        _isSignedIn = false;
        IsBusy = false;

        if (FailedAuthorization != null)
        {
            FailedAuthorization();
        }
    }
}
