/*
 * On first launch, shows the splash screen and tries to restore the user in one of three ways:
 * waiting for a saved session, signing in with legacy credentials, or signing in with the saved
 * email and password. A success hides the splash. A failure, or a timer that fires first, hides
 * the splash and opens the auth screen. The _hided flag makes the hide sequence run once,
 * whichever event or timer arrives first. Invoke names the methods by string, so renaming one
 * breaks its timer.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;

public class MenuInitiator : MonoBehaviour
{
    public MenuAnimator MenuAnimator;
    public GameObject AuthScreen;

    private bool _trySavedPassword;
    private bool _hided;
    private bool _hidedAndShow;

    private void Start()
    {
        // Once the flag has been cleared, any later Start skips the whole flow.
        if (!Singleton<Managers>.Instance.Preferences.IsFirstLounch)
        {
            return;
        }

        Singleton<Managers>.Instance.Preferences.IsFirstLounch = false;
        MenuAnimator.ShowSplashScreen();

        if (Singleton<Managers>.Instance.Preferences.IsHaveSession)
        {
            JDebug.Log("Login wait for recover session");
            
            Singleton<Managers>.Instance.Login.PassedAuthorization += OnUserPassedAuthorization;
            Singleton<Managers>.Instance.Login.FailedAuthorization += OnUserFailedAuthorization;

            // No sign-in is started here; the handlers wait for the session restore, and after 10
            // s the auth screen opens unless a success has already hidden the splash.
            Invoke("HideSplashAndShowAuthScreen", 10);
        }
        else if (Singleton<Managers>.Instance.Preferences.HasLegacy)
        {
            JDebug.Log("Login HasLegacy");
            
            Singleton<Managers>.Instance.Login.PassedAuthorization += OnUserPassedAuthorization;
            Singleton<Managers>.Instance.Login.FailedAuthorization += OnUserFailedAuthorization;

            string email = Singleton<Managers>.Instance.Preferences.LegacyEmail;
            string password = Singleton<Managers>.Instance.Preferences.LegacyPassword;
            // The legacy pair is copied into the current preferences, so a failure here is retried
            // with the same pair through the saved-email path in OnUserFailedAuthorization, unless
            // that email is empty.
            Singleton<Managers>.Instance.Preferences.Email = email;
            Singleton<Managers>.Instance.Preferences.Password = password;
            Singleton<Managers>.Instance.Login.SignIn(LoginType.ep, email, password);

            Invoke("HideSplashAndShowAuthScreen", 5);
        }
        else if (!string.IsNullOrEmpty(Singleton<Managers>.Instance.Preferences.Email))
        {
            JDebug.Log("Login has password");

            // Marks the saved pair as already tried, so a failure goes straight to the auth screen
            // instead of retrying.
            _trySavedPassword = true;
            //Если есть сохраненный пароль, входим по email и паролю

            Singleton<Managers>.Instance.Login.PassedAuthorization += OnUserPassedAuthorization;
            Singleton<Managers>.Instance.Login.FailedAuthorization += OnUserFailedAuthorization;
            string email = Singleton<Managers>.Instance.Preferences.Email;
            string password = Singleton<Managers>.Instance.Preferences.Password;
            Singleton<Managers>.Instance.Login.SignIn(LoginType.ep, email, password);
            Singleton<Managers>.Instance.Preferences.HasLegacy = false;

            Invoke("HideSplashAndShowAuthScreen", 5);
        }
        else
        {
            Invoke("HideSplashAndShowAuthScreen", 1);
        }
    }

    /// <summary>
    /// Clears the legacy flag and hides the splash after 1.5 s without showing the auth screen;
    /// once _hided is set, any pending fallback timer returns early.
    /// </summary>
    private void OnUserPassedAuthorization()
    {
        Singleton<Managers>.Instance.Preferences.HasLegacy = false;
        Invoke("HideSplashScreen", 1.5f);
    }

    private void OnUserFailedAuthorization()
    {
        if (_trySavedPassword)
        {
            Invoke("HideSplashAndShowAuthScreen", 1);
        }
        else
        {
            // Reached after a failed session restore or legacy sign-in: if a saved email exists,
            // one retry is made with it, and the 5 s timer again limits the wait.
            if (!string.IsNullOrEmpty(Singleton<Managers>.Instance.Preferences.Email))
            {
                JDebug.Log("OnUserFailedAuthorization but Login with password");
                //Если есть сохраненный пароль, входим по email и паролю
                _trySavedPassword = true;
                // Handlers are removed and added again so each stays subscribed exactly once.
                Singleton<Managers>.Instance.Login.PassedAuthorization -= OnUserPassedAuthorization;
                Singleton<Managers>.Instance.Login.FailedAuthorization -= OnUserFailedAuthorization;
                Singleton<Managers>.Instance.Login.PassedAuthorization += OnUserPassedAuthorization;
                Singleton<Managers>.Instance.Login.FailedAuthorization += OnUserFailedAuthorization;
                string email = Singleton<Managers>.Instance.Preferences.Email;
                string password = Singleton<Managers>.Instance.Preferences.Password;
                Singleton<Managers>.Instance.Login.SignIn(LoginType.ep, email, password);
                Singleton<Managers>.Instance.Preferences.HasLegacy = false;

                Invoke("HideSplashAndShowAuthScreen", 5);
            }
            else
            {
                Invoke("HideSplashAndShowAuthScreen", 1);
            }
        }
    }

    private void HideSplashAndShowAuthScreen()
    {
        // _hided is also set by a successful sign-in, so a fallback timer that fires after one
        // does nothing.
        if (_hided)
        {
            return;
        }
        if (_hidedAndShow)
        {
            return;
        }
        _hidedAndShow = true;
        // Cancelling drops any other pending fallback timers, for example the 5 s one when a
        // failure has already scheduled a 1 s call.
        CancelInvoke("HideSplashAndShowAuthScreen");
        AuthScreen.SetActive(true);
        HideSplashScreen();
    }

    private void HideSplashScreen()
    {
        if (_hided)
        {
            return;
        }

        _hided = true;
        // Hiding is staged: the sound plays now, the splash animation starts 0.5 s later, and
        // music starts 0.5 s after that.
        CancelInvoke("HideSplashScreen");
        Singleton<Managers>.Instance.Audio.PlaySound("wave", Singleton<Managers>.Instance.Audio.MusicVolume);
        Invoke("HideSplashScreen2", 0.5f);
    }

    private void HideSplashScreen2()
    {
        MenuAnimator.HideSplashScreen();
        Invoke("HideSplashScreen3", 0.5f);
    }

    private void HideSplashScreen3()
    {
        Singleton<Managers>.Instance.Audio.StartPlayMusic();
    }

    private void OnDestroy()
    {
        if (Singleton<Managers>.Instance != null)
        {
            // Detaches the handlers so the login manager no longer calls into this destroyed
            // object.
            Singleton<Managers>.Instance.Login.PassedAuthorization -= OnUserPassedAuthorization;
            Singleton<Managers>.Instance.Login.FailedAuthorization -= OnUserFailedAuthorization;
        }
    }
}
