/*
 * Drives both the reset-password flow for signed-out users and the change-password flow for
 * signed-in users, choosing between them by whether the API holds a token. IsReset records that
 * choice at construction or when SetIsChangePassword runs. ValidatePasswordForm branches on
 * IsReset, while ChangePassword checks the token again. Validation methods turn each field's label
 * color red or back to the normal text color as a side effect. The four checklist colors are
 * recomputed whenever the password changes. Theme colors come from application resources when
 * present.
 */
using WelsaVan.Core.Constants;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.Auth;
using WelsaVan.Core.Services.KeyStore;
using Microsoft.Maui.Graphics;
using Microsoft.Maui.Controls;

namespace WelsaVan.Core.ViewModels;

public class ForgotPasswordVM : BaseVM
{
    #region Fields

    private string _oldPassword = string.Empty;
    private string _password1 = string.Empty;
    private string _password2 = string.Empty;
    private string _code = string.Empty;
    private string _email = string.Empty;
    /// <summary>
    /// True selects the code-based reset form; IsNotReset is its inverse for the other form.
    /// </summary>
    private bool _isReset;
    private Color _emailLabelColor;
    private Color _codeLabelColor;
    private Color _password1LabelColor;
    private Color _password2LabelColor;
    private Color _oldPassLabelColor;

    /// <summary>
    /// Defaults used only when application resources lack the named colors; the constructor may
    /// overwrite these readonly fields.
    /// </summary>
    private readonly Color disabledLightText = Colors.Gray;
    private readonly Color greenA100 = Colors.Green;
    /// <summary>
    /// Handles the signed-out reset steps: sending the code and resetting with it.
    /// </summary>
    private readonly IAuth _auth;

    #endregion
    #region Constructors

    public ForgotPasswordVM(IAuth auth, IApi api, IKeyStore keyStore) : base(api, keyStore)
    {
        _auth = auth;

        // This sets which page is open, code or password
        IsReset = !api.HasToken();

        if (Application.Current is not null)
        {
            // The "Tertiary" resource, when present, becomes the checklist color for a met
            // requirement.
            if (Application.Current.Resources.TryGetValue("Tertiary", out var greenColor))
                greenA100 = (Color)greenColor;

            // The "White" resource replaces gray as the checklist color for an unmet requirement.
            if (Application.Current.Resources.TryGetValue("White", out var whiteColor))
                disabledLightText = (Color)whiteColor;
        }

        // All label colors start in the normal text color, so no field looks invalid before
        // validation.
        _emailLabelColor = blackText;
        _codeLabelColor = blackText;
        _password1LabelColor = blackText;
        _password2LabelColor = blackText;
        _oldPassLabelColor = blackText;
    }

    #endregion
    #region Methods

    /// <summary>
    /// Sends a reset code to the stored email; the bool comes straight from the auth service.
    /// </summary>
    public async Task<bool> SendEmail() =>
      await _auth.ResetPasswordCode(_email);


    /// <summary>
    /// Re-checks the token rather than IsReset, so the branch follows the current sign-in state
    /// even if IsReset is stale.
    /// </summary>
    public async Task<bool> ChangePassword()
    {
        if (Api.HasToken()) 
        {
            // Signed-in path: verifies the old password and sets the new one through the API.
            var result = await Api.ChangePassword(_oldPassword, _password1);
            if (result == null || !string.IsNullOrEmpty(result.Error))
            {
                // A null result shows "Unknown Error occured"; a result with error text shows that
                // text instead.
                var error = string.IsNullOrEmpty(result?.Error) ? "Unknown Error occured" : result.Error;

                // The alert is skipped when no main page exists, but the method still returns
                // false.
                if (Application.Current?.MainPage is not null)
                    await Application.Current.MainPage.DisplayAlert("Error", error, "OK");
            }
            // Success only when there is a result with no error text.
            return result != null && string.IsNullOrEmpty(result.Error);
        }
        else
        {
            // Signed-out path: the emailed code, email and new password go to the auth service,
            // and no alert is shown.
            var result = await _auth.ResetPassword(_email, _code, _password1);
            // Turns the code label red when the reset is refused.
            CodeLabelColor = result ? blackText : red;
            return result;
        }
    }

    public void SetIsChangePassword() =>
        IsReset = !Api.HasToken();

    public bool ValidateEmailForm()
    {
        // Sets the email label color in both outcomes, so a fixed address clears earlier red.
        bool isValid = Validators.IsEmailValid(_email);

        if (isValid)
            EmailLabelColor = blackText;
        else
            EmailLabelColor = red;

        return isValid;
    }

    public bool ValidatePasswordForm()
    {
        /* if it's reset form page then include the
         * CodeLabelColor verification.
		*/

        if (IsReset)
            return ValidateResetForm();

        return ValidateChangeForm();
    }

    private bool ValidateResetForm()
    {
        bool output = true;

        string code = Code;

        // Only the length is checked: "123456" passes, "12345", "1234567" and empty fail.
        bool validateCode = !string.IsNullOrEmpty(code) && code.Length == 6;

        if (validateCode)
            CodeLabelColor = blackText;
        else
        {
            CodeLabelColor = red;

            output = false;
        }

        // Runs even after the code fails, so the password labels are also updated in one pass.
        bool validatePassword = ValidatePassword();

        if (!validatePassword)
            output = validatePassword;

        return output;
    }

    private bool ValidateChangeForm()
    {
        bool output = true;

        bool validatePassword = ValidatePassword();

        if (!validatePassword)
            output = validatePassword;

        return output;
    }

    /// <summary>
    /// Checks the password rules first; the confirm field's color changes only when the new
    /// password itself is valid.
    /// </summary>
    private bool ValidatePassword()
    {
        bool isPasswordValid = Validators.IsPasswordValid(_password1);

        if (isPasswordValid)
        {
            Password1LabelColor = blackText;
            // Exact, case-sensitive match: "Abc!1234" against "abc!1234" turns the confirm label
            // red.
            if (_password1 == _password2)
            {
                Password2LabelColor = blackText;
                return true;
            }
            else
            {
                Password2LabelColor = red;
                return false;
            }
        }
        else
        {
            Password1LabelColor = red;
            return false;
        }
    }

    public void ClearCreds()
    {
        // Overwrites the "credentials" preference with an empty string.
        KeyStore.SetPreference("credentials", string.Empty);
    }

    /// <summary>
    /// Going through the property setters raises change notices, and clearing Password also resets
    /// the four checklist colors.
    /// </summary>
    public void ResetForm()
    {
        Email = string.Empty;
        EmailLabelColor = blackText;
        Code = string.Empty;
        CodeLabelColor = blackText;
        Password = string.Empty;
        Password1LabelColor = blackText;
        OldPassword = string.Empty;
        OldPassLabelColor = blackText;
        ConfirmPassword = string.Empty;
        Password2LabelColor = blackText;
    }
    #endregion

    #region Properties
    public string Password
    {
        get => _password1;
        set
        {
            if (_password1 != value)
            {
                _password1 = value;

                // The checklist colors are computed from _password1, so they must be raised here
                // or the checklist would not refresh.
                OnPropertyChanged(nameof(EightCharsColor));
                OnPropertyChanged(nameof(CapitalCharsColor));
                OnPropertyChanged(nameof(NumberCharsColor));
                OnPropertyChanged(nameof(SpecialCharsColor));

                OnPropertyChanged(nameof(Password));
            }
        }
    }

    public string ConfirmPassword
    {
        get => _password2;
        set
        {
            if (_password2 != value)
            {
                _password2 = value;

                OnPropertyChanged(nameof(ConfirmPassword));
            }
        }
    }

    public string Code
    {
        get => _code;
        set
        {
            if (_code != value)
            {
                _code = value;

                OnPropertyChanged(nameof(Code));
            }
        }
    }

    public string Email
    {
        get => _email;
        set
        {
            if (_email != value)
            {
                _email = value;

                OnPropertyChanged(nameof(Email));
            }
        }
    }

    public string OldPassword
    {
        get => _oldPassword;
        set
        {
            if (_oldPassword != value)
            {
                _oldPassword = value;

                OnPropertyChanged(nameof(OldPassword));
            }
        }
    }

    public bool IsReset
    {
        get => _isReset;
        // Raises both notices on every set, even with an unchanged value, so both form views
        // refresh together.
        private set
        {
            _isReset = value;

            OnPropertyChanged(nameof(IsReset));
            OnPropertyChanged(nameof(IsNotReset));
        }
    }

    public bool IsNotReset
    {
        get => !_isReset;
    }

    public Color EightCharsColor
    {
        get
        {
            // Length only: "abcdefgh" turns this green, "abc1234" (7 characters) does not.
            if (_password1.Length >= 8)
                return greenA100;

            return disabledLightText;
        }
    }

    public Color NumberCharsColor
    {
        get
        {
            if (Validators.DoesPasswordHaveNumber(_password1))
                return greenA100;

            return disabledLightText;
        }
    }

    public Color SpecialCharsColor
    {
        get
        {
            if (Validators.DoesPasswordHaveSpecial(_password1))
                return greenA100;

            return disabledLightText;
        }
    }

    public Color CapitalCharsColor
    {
        get
        {
            if (Validators.DoesPasswordHaveCapitalAndLower(_password1))
                return greenA100;

            return disabledLightText;
        }
    }

    /// <summary>
    /// Label color setters raise a notice only when the color actually changes.
    /// </summary>
    public Color CodeLabelColor
    {
        get => _codeLabelColor;
        set
        {
            if (value != _codeLabelColor)
            {
                _codeLabelColor = value;
                OnPropertyChanged(nameof(CodeLabelColor));
            }
        }
    }

    public Color EmailLabelColor
    {
        get => _emailLabelColor;
        set
        {
            if (value != _emailLabelColor)
            {
                _emailLabelColor = value;
                OnPropertyChanged(nameof(EmailLabelColor));
            }
        }
    }

    public Color Password1LabelColor
    {
        get => _password1LabelColor;
        set
        {
            if (value != _password1LabelColor)
            {
                _password1LabelColor = value;
                OnPropertyChanged(nameof(Password1LabelColor));
            }
        }
    }

    public Color Password2LabelColor
    {
        get => _password2LabelColor;
        set
        {
            if (value != _password2LabelColor)
            {
                _password2LabelColor = value;
                OnPropertyChanged(nameof(Password2LabelColor));
            }
        }
    }

    public Color OldPassLabelColor
    {
        get => _oldPassLabelColor;
        set
        {
            if (value != _oldPassLabelColor)
            {
                _oldPassLabelColor = value;
                OnPropertyChanged(nameof(OldPassLabelColor));
            }
        }
    }
    #endregion
}
