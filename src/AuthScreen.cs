/*
 * Drives the email/password sign-in, registration and password-reset forms. Registration and Login
 * copy the entered email and password into fields, start the request on the shared login manager,
 * then hook its success and failure events. On success the stored pair is saved to preferences and
 * both login panels are hidden. Registration first checks the three inputs against regular
 * expressions that are built on first use. The same checks drive the valid/invalid markers the
 * user sees on each field. An optional avatar picked from the gallery is kept as JPEG bytes and
 * sent with the sign-up.
 */
using System;
using System.Text.RegularExpressions;
using TMPro;
using UnityEngine;

public class AuthScreen : MonoBehaviour
{
    public TMP_InputField EmailReistrationInput;
    public TMP_InputField NameReistrationInput;
    public TMP_InputField PasswordReistrationInput;
    public TMP_InputField EmailRecoverInput;
    public ChooseCountry CountryRegistration;
    public SpriteNormalizer AvatarRegistration;
    public LoginScreenAnimator LoginScreenAnimator;
    public GameObject EmailValid;
    public GameObject EmailInvalid;
    public GameObject NameValid;
    public GameObject NameInvalid;
    public GameObject PasswordValid;
    public GameObject PasswordInvalid;
    public TMP_InputField EmailLoginInput;
    public TMP_InputField PasswordLoginInput;

    private bool _isOpen;
    private bool _isBusy;
    /// <summary>
    /// Stays null until an image is picked, so a sign-up without a pick sends no avatar.
    /// </summary>
    private byte[] _avatar;
    /// <summary>
    /// Kept here rather than read back from the inputs later, because OnUserPassedAuthorization
    /// runs after the request and must save the pair that was actually submitted.
    /// </summary>
    private string _email = string.Empty;
    private string _password = string.Empty;

    private Regex ValidEmailRegex;
    private Regex ValidNameRegex;
    private Regex ValidPassRegex;

    private void Start()
    {
    }

    private void OnDestroy()
    {
        // Unsubscribing is skipped when the manager singleton is already gone.
        if (Singleton<Managers>.Instance != null)
        {
            Singleton<Managers>.Instance.Login.PassedAuthorization -= OnUserPassedAuthorization;
            Singleton<Managers>.Instance.Login.FailedAuthorization -= OnUserFailedAuthorization;
        }
    }

    private void OnUserPassedAuthorization()
    {
        Singleton<Managers>.Instance.Preferences.Email = _email;
        Singleton<Managers>.Instance.Preferences.Password = _password;
        LoginScreenAnimator.HideBoth();
    }

    private void OnUserFailedAuthorization()
    {
    }

    public void LoadAvatar()
    {
        Singleton<Managers>.Instance.ImagePicker.Pick(OnAvatarLoaded);
    }

    private void OnAvatarLoaded(Texture2D texture)
    {
        // The sprite covers the whole texture with a centred pivot and goes to the normalizer for
        // display, while the texture itself is encoded to JPEG for upload.
        Sprite avatar = Sprite.Create(texture, new Rect(0, 0, texture.width, texture.height), new Vector2(0.5f, 0.5f));
        AvatarRegistration.Normalize(avatar);
        _avatar = texture.EncodeToJPG();
    }

    public void Registration()
    {
        // Any invalid field ends the attempt with no message; the markers from ValidateEmail,
        // ValidateName and ValidatePass are what show the user which field failed.
        if (!EmailIsValid(EmailReistrationInput.text))
        {
            return;
        }

        if (!NameIsValid(NameReistrationInput.text))
        {
            return;
        }

        if (!PassIsValid(PasswordReistrationInput.text))
        {
            return;
        }

        string playerName = NameReistrationInput.text;
        _email = EmailReistrationInput.text;
        _password = PasswordReistrationInput.text;
        string countryCode = CountryRegistration.GetCountryCode();

        Debug.Log("Registration. country: " + countryCode + ", screenName: " + playerName + ", email: " + _email + ", _avatar: " + (_avatar == null));

        Singleton<Managers>.Instance.Login.SignUp(LoginType.ep, playerName, _email, _password, countryCode, _avatar);
        // Removing each handler before adding it keeps exactly one subscription, so pressing the
        // button several times does not save preferences or hide the panels more than once per
        // event.
        Singleton<Managers>.Instance.Login.PassedAuthorization -= OnUserPassedAuthorization;
        Singleton<Managers>.Instance.Login.FailedAuthorization -= OnUserFailedAuthorization;
        Singleton<Managers>.Instance.Login.PassedAuthorization += OnUserPassedAuthorization;
        Singleton<Managers>.Instance.Login.FailedAuthorization += OnUserFailedAuthorization;
    }

    public void Login()
    {
        _email = EmailLoginInput.text;
        _password = PasswordLoginInput.text;
        Singleton<Managers>.Instance.Login.SignIn(LoginType.ep, _email, _password);

        Singleton<Managers>.Instance.Login.PassedAuthorization -= OnUserPassedAuthorization;
        Singleton<Managers>.Instance.Login.FailedAuthorization -= OnUserFailedAuthorization;
        Singleton<Managers>.Instance.Login.PassedAuthorization += OnUserPassedAuthorization;
        Singleton<Managers>.Instance.Login.FailedAuthorization += OnUserFailedAuthorization;
    }

    public void Recover()
    {
        // Set while the reset request is pending and cleared in its callback.
        _isBusy = true;
        Singleton<Managers>.Instance.HttpWrapper.ResetPassword(EmailRecoverInput.text, "/", (success, responce) =>
        {
            _isBusy = false;
            Debug.Log("ResetPassword success: " + success);
            if (success)
            {
                PopupController.instance.ShowPopup(PopupType.PasswordReset);
            }
            else
            {
                PopupController.instance.ShowPopup(PopupType.PasswordResetError01);
            }
        });
    }

    /// <summary>
    /// Called when editing starts, so neither marker shows until the field is validated again.
    /// </summary>
    public void EditingStartEmail()
    {
        EmailValid.SetActive(false);
        EmailInvalid.SetActive(false);
    }

    public void EditingStartName()
    {
        NameValid.SetActive(false);
        NameInvalid.SetActive(false);
    }

    public void EditingStartPassword()
    {
        PasswordValid.SetActive(false);
        PasswordInvalid.SetActive(false);
    }

    public void ValidateEmail()
    {
        bool valid = EmailIsValid(EmailReistrationInput.text);
        EmailValid.SetActive(valid);
        EmailInvalid.SetActive(!valid);
    }

    private Regex CreateValidEmailRegex()
    {
        string validEmailPattern = @"^(?!\.)(""([^""\r\\]|\\[""\r\\])*""|"
                                    + @"([-a-z0-9!#$%&'*+/=?^_`{|}~]|(?<!\.)\.)*)(?<!\.)"
                                    + @"@[a-z0-9][\w\.-]*[a-z0-9]\.[a-z][a-z\.]*[a-z]$";

        return new Regex(validEmailPattern, RegexOptions.IgnoreCase);
    }

    private bool EmailIsValid(string emailAddress)
    {
        bool isValid = false;
        // The regex is built on the first call and reused afterwards; both branches match the same
        // way.
        if (ValidEmailRegex == null)
        {
            ValidEmailRegex = CreateValidEmailRegex();
            isValid = ValidEmailRegex.IsMatch(emailAddress);
        }
        else
        {
            isValid = ValidEmailRegex.IsMatch(emailAddress);
        }

        return isValid;
    }

    public void ValidateName()
    {
        bool valid = NameIsValid(NameReistrationInput.text);
        NameValid.SetActive(valid);
        NameInvalid.SetActive(!valid);
    }

    private Regex CreateValidNameRegex()
    {
        // One letter from the a–z or а–я ranges in either case, followed by up to nine such
        // letters or dots, so 1 to 10 characters: "Ann.B" passes, while "1Ann" and an 11-letter
        // name fail.
        string validNamePattern = @"^[a-zA-Zа-яА-Я][a-zA-Zа-яА-Я\.]{0,9}$";

        return new Regex(validNamePattern, RegexOptions.Singleline);
    }

    internal bool NameIsValid(string playerName)
    {
        bool isValid = false;
        if (ValidNameRegex == null)
        {
            ValidNameRegex = CreateValidNameRegex();
            isValid = ValidNameRegex.IsMatch(playerName);
        }
        else
        {
            isValid = ValidNameRegex.IsMatch(playerName);
        }

        return isValid;
    }

    public void ValidatePass()
    {
        bool valid = PassIsValid(PasswordReistrationInput.text);
        PasswordValid.SetActive(valid);
        PasswordInvalid.SetActive(!valid);
    }

    private Regex CreateValidPassRegex()
    {
        // One non-whitespace character plus 7 to 30 more, so 8 to 31 characters with no spaces:
        // "abc12345" passes, "abc 1234" fails.
        string validPassPattern = @"^[\S][\S]{7,30}$";

        return new Regex(validPassPattern, RegexOptions.Singleline);
    }

    internal bool PassIsValid(string password)
    {
        bool isValid = false;
        if (ValidPassRegex == null)
        {
            ValidPassRegex = CreateValidPassRegex();
            isValid = ValidPassRegex.IsMatch(password);
        }
        else
        {
            isValid = ValidPassRegex.IsMatch(password);
        }

        return isValid;
    }
}
