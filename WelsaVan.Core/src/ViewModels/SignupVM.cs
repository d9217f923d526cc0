/*
 * Backs the multi-step signup screens: bound fields collect identity details, email, a
 * verification code and a password. Each Validate method first clears every error label and then
 * turns the failing ones red. VerifyMembership has to succeed first, because it stores the token
 * and user ID that the email-code request, code check and account creation pass along. Until then
 * those values are empty strings. RemoveApiToken and ResetForm clear the session and the fields so
 * the flow can start over.
 */
using System.Diagnostics.CodeAnalysis;
using Microsoft.Extensions.Options;
using Microsoft.Maui.Controls;
using Microsoft.Maui.Graphics;
using WelsaVan.Core.Constants;
using WelsaVan.Core.Helpers.Alerts;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.Auth;
using WelsaVan.Core.Services.KeyStore;
using WelsaVan.Core.Services.MemberService;
using Color = Microsoft.Maui.Graphics.Color;

namespace WelsaVan.Core.ViewModels;

public class SignupVM : BaseVM
{
	public string SSN
	{
		get => ssn;
		set
		{
			if (ssn != value)
			{
				ssn = value;
				OnPropertyChanged(nameof(SSN));
			}
		}
	}

	public string MemberId
	{
		get => memberId;
		set
		{
			if (memberId != value)
			{
				memberId = value;
				OnPropertyChanged(nameof(MemberId));
			}
		}
	}

	public string LastName
	{
		get => lastName;
		set
		{
			if (lastName != value)
			{
				lastName = value;
				OnPropertyChanged(nameof(LastName));
			}
		}
	}

	public string ZipCode
	{
		get => zipCode;
		set
		{
			if (zipCode != value)
			{
				zipCode = value;
				OnPropertyChanged(nameof(ZipCode));
			}
		}
	}

	public string Email
	{
		get => email;
		set
		{
			if (email != value)
			{
				email = value;
				OnPropertyChanged(nameof(Email));
			}
		}
	}

	public string ConfirmEmail
	{
		get => confirmEmail;
		set
		{
			if (confirmEmail != value)
			{
				confirmEmail = value;
				OnPropertyChanged(nameof(ConfirmEmail));
			}
		}
	}

	public string Password
	{
		get => password;
		set
		{
			if (password != value)
			{
				password = value;
				// Changing the password also re-raises the four requirement colours below, so the
				// checklist updates as the user types.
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
		get => confirmPassword;
		set
		{
			if (confirmPassword != value)
			{
				confirmPassword = value;
				OnPropertyChanged(nameof(ConfirmPassword));
			}
		}
	}

	public string Code
	{
		get => code;
		set
		{
			if (code != value)
			{
				code = value;
				OnPropertyChanged(nameof(Code));
			}
		}
	}

	public DateTime Birthday
	{
		get => birthday;
		set
		{
			if (birthday != value)
			{
				birthday = value;
				OnPropertyChanged(nameof(Birthday));
			}
		}
	}

	private Color memberIdLabelColor;

	public Color MemberIdLabelColor
	{
		get => memberIdLabelColor;
		set
		{
			if (memberIdLabelColor != value)
			{
				memberIdLabelColor = value;
				OnPropertyChanged(nameof(MemberIdLabelColor));
			}
		}
	}

	private Color ssnLabelColor;

	public Color SsnLabelColor
	{
		get => ssnLabelColor;
		set
		{
			if (ssnLabelColor != value)
			{
				ssnLabelColor = value;
				OnPropertyChanged(nameof(SsnLabelColor));
			}
		}
	}

	private Color lastNameLabelColor;

	public Color LastNameLabelColor
	{
		get => lastNameLabelColor;
		set
		{
			if (lastNameLabelColor != value)
			{
				lastNameLabelColor = value;
				OnPropertyChanged(nameof(LastNameLabelColor));
			}
		}
	}

	private Color zipCodeLabelColor;

	public Color ZipCodeLabelColor
	{
		get => zipCodeLabelColor;
		set
		{
			if (zipCodeLabelColor != value)
			{
				zipCodeLabelColor = value;
				OnPropertyChanged(nameof(ZipCodeLabelColor));
			}
		}
	}

	private Color emailLabelColor;

	public Color EmailLabelColor
	{
		get => emailLabelColor;
		set
		{
			if (emailLabelColor != value)
			{
				emailLabelColor = value;
				OnPropertyChanged(nameof(EmailLabelColor));
			}
		}
	}

	private Color confirmEmailLabelColor;

	public Color ConfirmEmailLabelColor
	{
		get => confirmEmailLabelColor;
		set
		{
			if (confirmEmailLabelColor != value)
			{
				confirmEmailLabelColor = value;
				OnPropertyChanged(nameof(ConfirmEmailLabelColor));
			}
		}
	}

	private Color codeLabelColor;

	public Color CodeLabelColor
	{
		get => codeLabelColor;
		set
		{
			if (codeLabelColor != value)
			{
				codeLabelColor = value;
				OnPropertyChanged(nameof(CodeLabelColor));
			}
		}
	}

	private Color passwordLabelColor;

	public Color PasswordLabelColor
	{
		get => passwordLabelColor;
		set
		{
			if (passwordLabelColor != value)
			{
				passwordLabelColor = value;
				OnPropertyChanged(nameof(PasswordLabelColor));
			}
		}
	}

	private Color confirmPasswordLabelColor;

	public Color ConfirmPasswordLabelColor
	{
		get => confirmPasswordLabelColor;
		set
		{
			if (confirmPasswordLabelColor != value)
			{
				confirmPasswordLabelColor = value;
				OnPropertyChanged(nameof(ConfirmPasswordLabelColor));
			}
		}
	}

	/// <summary>
	/// Each requirement colour is greenA100 when the password meets that rule and disabledLightText
	/// otherwise. The constructor can replace both colours from app resources.
	/// </summary>
	[ExcludeFromCodeCoverage]
	public Color EightCharsColor => Validators.IsPasswordLongEnough(password) ? greenA100 : disabledLightText;

	[ExcludeFromCodeCoverage]
	public Color NumberCharsColor => Validators.DoesPasswordHaveNumber(password) ? greenA100 : disabledLightText;

	[ExcludeFromCodeCoverage]
	public Color SpecialCharsColor => Validators.DoesPasswordHaveSpecial(password) ? greenA100 : disabledLightText;

	[ExcludeFromCodeCoverage]
	public Color CapitalCharsColor => Validators.DoesPasswordHaveCapitalAndLower(password) ? greenA100 : disabledLightText;

	/// <summary>
	/// These initial values are fallbacks. The constructor overwrites them with the "Tertiary" and
	/// "White" resources when an application exists and holds those keys. Assigning readonly fields
	/// there is allowed because it happens in the constructor.
	/// </summary>
	private readonly Color disabledLightText = Colors.Gray;
	private readonly Color greenA100 = Colors.Green;

	private readonly IAuth Auth;
	private readonly IApi _api;
	private readonly IMemberService _memberService;

	/// <summary>
	/// Set only by a successful VerifyMembership and emptied by ResetForm. The later account calls
	/// send them exactly as stored.
	/// </summary>
	private string _token = string.Empty;
	private string _userId = string.Empty;

	private readonly IAlertService _alertService;

	/// <summary>
	/// Starts the birthday at today's day and month, twenty years back.
	/// </summary>
	private DateTime birthday = new DateTime(DateTime.Now.Year - 20, DateTime.Now.Month, DateTime.Now.Day);
	private string memberId = string.Empty;
	private string ssn = string.Empty;
	private string lastName = string.Empty;
	private string zipCode = string.Empty;
	private string email = string.Empty;
	private string confirmEmail = string.Empty;
	private string code = string.Empty;
	private string password = string.Empty;
	private string confirmPassword = string.Empty;

	public SignupVM(IAuth auth, IApi api, IKeyStore keyStore, IMemberService memberService, IAlertServiceFactory alertServiceFactory)
		: base(api, keyStore)
	{
		Auth = auth;
		_api = api;
		_memberService = memberService;
		// Verify errors go through the Shell alert service, while ReportError shows alerts on the
		// main page directly.
		_alertService = alertServiceFactory.GetAlertService(AlertServiceType.Shell);

		// Writing the backing fields here raises no change notifications during construction.
		memberIdLabelColor = blackText;
		ssnLabelColor = blackText;
		lastNameLabelColor = blackText;
		zipCodeLabelColor = blackText;
		emailLabelColor = blackText;
		confirmEmailLabelColor = blackText;
		codeLabelColor = blackText;
		passwordLabelColor = blackText;
		confirmPasswordLabelColor = blackText;

		if (Application.Current is not null)
		{
			if (Application.Current.Resources.TryGetValue("Tertiary", out var greenColor))
			{
				greenA100 = (Color)greenColor;
			}

			if (Application.Current.Resources.TryGetValue("White", out var whiteColor))
			{
				disabledLightText = (Color)whiteColor;
			}
		}

	}

	public async Task<bool> VerifyMembership()
	{
		try
		{
			// Sends the five identity fields as entered. A 200 status keeps the returned token and
			// user ID for the following steps.
			var account = await Auth.AccountPending(lastName, zipCode, birthday, memberId, ssn);

			if (account.StatusCode == 200)
			{
				_token = account.Token;
				_userId = account.UserId;

				return true;
			}

			// Any open popups are dismissed before the server's message is shown as an error
			// alert.
			if (Mopups.Services.MopupService.Instance.PopupStack.Any())
			{
				await Mopups.Services.MopupService.Instance.PopAllAsync();
			}

			await _alertService.DisplayAlert("Error", account.Message, "OK");
			return false;
		}
		catch (Exception e)
		{
			// Exceptions are reported to Sentry and return false without any alert to the user.
			Sentry.SentrySdk.CaptureException(e);
			return false;
		}
	}

	public async Task<bool> RequestEmailVerificationCode()
	{ 
		return await Auth.EmailVerificationCode(email, _userId, _token);
	}

	public async Task<bool> ValidateEmailVerificationCode()
	{
		return await Auth.ValidateEmailCode(code, _userId, _token);
	}

	public async Task<bool> CompleteAccountCreation()
	{
		return await Auth.CreateAccount(password, _userId, email, _token);
	}

	public bool ValidatePassword()
	{
		// Only the first failed check is marked. An invalid password reddens its own label and
		// skips the match check. A valid password with a differing confirmation reddens only the
		// confirmation label.
		ResetErrors();

		if (!Validators.IsPasswordValid(password))
		{
			PasswordLabelColor = red;
			return false;
		}

		if (password != confirmPassword)
		{
			ConfirmPasswordLabelColor = red;
			return false;
		}

		return true;
	}

	public bool ValidateEmail()
	{
		ResetErrors();

		if (!Validators.IsEmailValid(email))
		{
			EmailLabelColor = red;
			return false;
		}

		if (email != confirmEmail)
		{
			ConfirmEmailLabelColor = red;
			return false;
		}

		return true;
	}

	public bool ValidateCode()
	{
		ResetErrors();

		// Only the length is checked, so any six characters pass, digits or not.
		if (code.Length is not 6)
		{
			CodeLabelColor = red;
			return false;
		}

		return true;
	}

	public async Task<bool> ValidateMemberDetails()
	{
		var result = true;

		ResetErrors();

		// At least one identifier is required. When both are empty, both labels turn red with no
		// alert. A filled member ID is checked before the SSN, so a wrong-length ID hides an SSN
		// problem: ID "123" with SSN "12" reports only the ID.
		if (string.IsNullOrEmpty(ssn) && string.IsNullOrEmpty(memberId))
		{
			result = false;
			SsnLabelColor = red;
			MemberIdLabelColor = red;
		}
		else if (!string.IsNullOrEmpty(memberId) && memberId.Length != 11)
		{
			result = false;
			await ReportError("Member ID must be 11 digits.");
			MemberIdLabelColor = red;
		}
		else if (!string.IsNullOrEmpty(ssn) && ssn.Length is not 4)
		{
			result = false;
			await ReportError("SSN must be the last 4 digits.");
			SsnLabelColor = red;
		}

		// Zip code and last name are checked whatever the identifier result was. Several alerts
		// can therefore appear in turn, each awaited before the next check runs.
		if (string.IsNullOrEmpty(ZipCode) || ZipCode.Length is not 5)
		{
			result = false;
			await ReportError("Zip Code must be 5 digits.");
			ZipCodeLabelColor = red;
		}

		if (string.IsNullOrEmpty(LastName))
		{
			result = false;
			LastNameLabelColor = red;
		}

		return result;
	}

	public void ResetForm()
	{
		_token = string.Empty;
		_userId = string.Empty;

		// Unlike the field's initial value, this sets the birthday to the current date and time
		// rather than twenty years back. Label colours are left as they are.
		Birthday = DateTime.Now;
		MemberId = string.Empty;
		SSN = string.Empty;
		LastName = string.Empty;
		ZipCode = string.Empty;
		Email = string.Empty;
		ConfirmEmail = string.Empty;
		Code = string.Empty;
		// Setting through the property also refreshes the password requirement colours.
		Password = string.Empty;
		ConfirmPassword = string.Empty;
	}

	public override void RemoveApiToken()
	{
		_api.RemoveToken();
		// Passing null to SetPlanHistory also empties the member service's plan lists.
		_memberService.SetCurrentMember(null);
		_memberService.SetCurrentSubMember(null);
		_memberService.SetPlanHistory(null);
	}

	private void ResetErrors()
	{
		MemberIdLabelColor = blackText;
		SsnLabelColor = blackText;
		LastNameLabelColor = blackText;
		ZipCodeLabelColor = blackText;
		EmailLabelColor = blackText;
		ConfirmEmailLabelColor = blackText;
		CodeLabelColor = blackText;
		PasswordLabelColor = blackText;
		ConfirmPasswordLabelColor = blackText;
	}

	private static async Task ReportError(string message)
	{
		// Nothing is shown when there is no application or main page.
		var page = Application.Current?.MainPage;
		if (page is not null) await page.DisplayAlert("Error", message, "OK");
	}
}
