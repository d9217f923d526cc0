/*
 * Drives the account flows through PhoneSession, which takes text steps such as "tap X", "type
 * Field text", "scroll X" and bare answers to an open alert. It exposes the rendered Screen, the
 * Transcript of outside actions and the stored Preferences as text for the assertions. Each
 * walking test first checks an error message and then takes the path that succeeds: the legal
 * pages, a member with no current plan, fingerprint sign-in, forgot and change password, and
 * sign-up. The last test calls ForgotPasswordVM.ValidatePasswordForm directly, and the Api's auth
 * token decides whether that form is in reset or change mode.
 */
using WelsaVan.Core.Helpers;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.ViewModels;

namespace WelsaVan.Tests;

/// <summary>
/// Sign-in, password reset and change, and sign-up walked on the phone stand-in from the sign-in
/// page, each on a fresh phone and plan server; then the rules they rest on.
/// </summary>
public class AccountJobTests
{
    const string Robin = "robin.quill@example.com";
    /// <summary>
    /// Preferences JSON in the form the first test ends with, given to new sessions so they start
    /// with the legal pages already accepted.
    /// </summary>
    const string Accepted = "{\"legal\":\"True\"}";

    [Fact]
    public void Sign_in_with_password_accepting_the_legal_pages_once_and_keeping_the_email()
    {
        using var phone = new PhoneSession();
        phone.Do("tap Sign In");
        Assert.Contains("== LoginPage", phone.Screen);

        // A wrong password must get the invalid-credentials alert before the right one is tried.
        phone.Do($"type EmailEntry {Robin}", "type PasswordEntry wrong", "tap Sign In");
        Assert.Contains("The credentials provided were invalid.", phone.Screen);

        // OK closes the alert. RememberEmail is ticked here so the address comes back filled in
        // after signing out below. The first Next, with nothing accepted, must be refused.
        phone.Do("tap OK", "type PasswordEntry Harbor#2026", "tap RememberEmail", "tap Sign In", "tap Next");
        Assert.Contains("You must accept to continue", phone.Screen);
        // Ticking the checkbox is not enough: accepting before the license text has been scrolled
        // to the end is refused.
        phone.Do("OK", "tap AcceptCheckbox", "tap Next");
        Assert.Contains("You must view the entire EULA before accepting", phone.Screen);
        // After the license is scrolled, Next moves to the privacy notice. Its checkbox is ticked
        // before that page is scrolled, which gives the matching refusal.
        phone.Do("OK", "scroll EULAViewGrid", "tap Next", "tap AcceptCheckbox", "tap Next");
        Assert.Contains("You must view the entire Privacy Notice before accepting", phone.Screen);
        phone.Do("OK", "scroll PrivacyViewGrid", "tap Next");
        Assert.Contains("== MemberPage", phone.Screen);
        Assert.Contains("\"legal\":\"True\"", phone.Preferences);

        phone.Do("tap Settings", "tap Sign Out", "SIGN OUT");
        // Because RememberEmail was ticked, only the password has to be typed after signing out.
        Assert.Contains($"E-mail address: {Robin}", phone.Screen);
        phone.Do("type PasswordEntry Harbor#2026", "tap Sign In");
        Assert.Contains("== MemberPage", phone.Screen);
    }

    [Fact]
    public void Sign_in_without_a_current_plan_gets_the_no_active_plan_message_and_an_email_not_kept_is_cleared()
    {
        using var phone = new PhoneSession(Accepted);
        // This account has no current plan, so sign-in stops at an alert instead of reaching the
        // member page.
        phone.SignIn("lee.marsh@example.com", "Ended#2026");
        Assert.Contains("You do not have an active Valley Care Plan plan", phone.Screen);

        phone.Do("tap OK");
        phone.SignIn(Robin, "Harbor#2026");
        phone.Do("tap Settings", "tap Sign Out", "SIGN OUT");
        // RememberEmail was never ticked in this session, so the email field is empty after
        // signing out.
        Assert.Contains("[EmailEntry] E-mail address: \n", phone.Screen);
    }

    [Fact]
    public void Sign_in_with_fingerprint_after_enabling_it()
    {
        using var phone = new PhoneSession(Accepted);
        // The switch on the sign-in page asks for a fingerprint, shows itself on and stores
        // useBio.
        phone.Do("tap UseBioSwitch");
        Assert.Contains("[fingerprint]", phone.Transcript);
        Assert.Contains("(on) switch", phone.Screen);
        Assert.Contains("\"useBio\":\"True\"", phone.Preferences);

        phone.SignIn(Robin, "Harbor#2026");
        // With useBio on, signing in stores a non-empty credentials value, and the fingerprint
        // button below uses it to reach the member page.
        Assert.Matches("\"credentials\":\"[^\"]+\"", phone.Preferences);
        phone.Do("tap Settings", "tap Sign Out", "SIGN OUT", "tap Sign In with Fingerprint");
        Assert.Contains("== MemberPage", phone.Screen);
        Assert.Contains("Robin Quill", phone.Screen);
    }

    [Fact]
    public void Fingerprint_sign_in_with_a_refused_refresh_token_shows_the_timed_out_message()
    {
        // The seeded credentials value is refused, so the fingerprint path must end on the
        // timed-out alert.
        using var phone = new PhoneSession("{\"legal\":\"True\",\"useBio\":\"True\",\"credentials\":\"no-longer-valid\"}");
        phone.Do("tap Sign In with Fingerprint");
        Assert.Contains("For your security", phone.Screen);
        Assert.Contains("Your session has timed out. Please log in again to continue.", phone.Screen);
    }

    [Fact]
    public void Forgot_password_resets_it_with_the_mailed_code()
    {
        using var phone = new PhoneSession(Accepted);
        phone.Do("tap Forgot password?", $"type emailEntry {Robin}", "tap Next");
        Assert.Contains("== ForgotStep2", phone.Screen);

        // A made-up code sent with a valid, matching password pair is refused, and the
        // Confirmation label turns red.
        phone.Do("type codeEntry ZZZZZZ", "type NewPasswordEntry Harbor#2027", "type ConfirmNewPasswordEntry Harbor#2027", "tap Next");
        Assert.Contains("Confirmation (red)", phone.Screen);
        // phone.Code gives the code issued for that address, and with it the reset reaches the
        // last step.
        phone.Do($"type codeEntry {phone.Code(Robin)}", "tap Next");
        Assert.Contains("== ForgotStep3", phone.Screen);

        phone.Do("tap Done");
        phone.SignIn(Robin, "Harbor#2026");
        Assert.Contains("The credentials provided were invalid.", phone.Screen);
        phone.Do("tap OK");
        phone.SignIn(Robin, "Harbor#2027");
        Assert.Contains("== MemberPage", phone.Screen);
    }

    [Fact]
    public void Change_password_when_signed_in_clears_the_fingerprint_credentials()
    {
        // Fingerprint use is on but no credentials are stored yet, so the value checked after
        // sign-in comes from this sign-in.
        using var phone = new PhoneSession("{\"legal\":\"True\",\"useBio\":\"True\"}");
        phone.SignIn("sam.ortiz@example.com", "Canopy#2026");
        Assert.Matches("\"credentials\":\"[^\"]+\"", phone.Preferences);

        phone.Do("tap Settings", "tap Change Password", "type oldPassword Canopy#2026",
            "type NewPasswordEntry Canopy#2027", "type ConfirmNewPasswordEntry Canopy#2027", "tap Next");
        // Changing the password from Settings goes through the same pages and ends on the same
        // last step as a reset. Done returns to Settings with the stored credentials emptied.
        Assert.Contains("== ForgotStep3", phone.Screen);
        phone.Do("tap Done");
        Assert.Contains("== SettingsPage", phone.Screen);
        Assert.Contains("\"credentials\":\"\"", phone.Preferences);

        phone.Do("tap Sign Out", "SIGN OUT");
        phone.SignIn("sam.ortiz@example.com", "Canopy#2027");
        Assert.Contains("Sam Ortiz", phone.Screen);
    }

    [Fact]
    public void Sign_up_creates_an_account_that_signs_in_once_only()
    {
        using var phone = new PhoneSession(Accepted);
        // Two errors are checked at once: a four-digit ZIP and a missing last name both turn their
        // labels red once the alert is answered.
        phone.Do("tap Sign up", "type ZipCode 9581", "type SSN 4321", "tap Next", "OK");
        Assert.Contains("Subscriber's ZIP Code (red)", phone.Screen);
        Assert.Contains("Last Name (red)", phone.Screen);

        phone.Do("type ZipCode 95814", "type LastName Bell", "type BirthDate 1990-04-12", "tap Next");
        phone.Do("type EmailEntry casey.bell@example.com", "type ConfirmEmailEntry casey.bell@example.com", "tap Next");
        phone.Do($"type CodeEntry {phone.Code("casey.bell@example.com")}", "tap Next");
        phone.Do("type PasswordEntry Bells#1990", "type ConfirmPasswordEntry Bells#1990", "tap Next");
        Assert.Contains("Your account has been created.", phone.Screen);

        // The same member details, typed in another order, are refused because that member now has
        // an account.
        phone.Do("tap OK", "tap Sign up", "type SSN 4321", "type ZipCode 95814", "type LastName Bell", "type BirthDate 1990-04-12", "tap Next");
        Assert.Contains("An account already exists for this member.", phone.Screen);
        phone.Do("OK", "tap Cancel");
        phone.SignIn("casey.bell@example.com", "Bells#1990");
        Assert.Contains("Casey Bell", phone.Screen);
    }

    [Fact]
    public void Password_form_checks_the_code_only_when_resetting()
    {
        // Both forms share one Api instance, so setting its token before the second form is
        // created is what puts that form in change mode.
        var api = new Api(new SingletonHttpClient(new HttpClient()));
        // Null is passed for the other two constructor arguments. A five-character code fails and
        // marks the code label.
        var reset = new ForgotPasswordVM(null!, api, null!) { Password = "Abcdefg1!", ConfirmPassword = "Abcdefg1!", Code = "12345" };
        var unmarked = reset.CodeLabelColor;
        Assert.False(reset.ValidatePasswordForm());
        Assert.NotEqual(unmarked, reset.CodeLabelColor);
        reset.Code = "123456";
        Assert.True(reset.ValidatePasswordForm());
        Assert.Equal(unmarked, reset.CodeLabelColor);

        api.SetAuthToken("signed-in");
        // Created after the token is set, this form reports IsNotReset and has no code at all.
        var change = new ForgotPasswordVM(null!, api, null!) { Password = "Abcdefg1!", ConfirmPassword = "Abcdefg1?" };
        Assert.True(change.IsNotReset);
        Assert.False(change.ValidatePasswordForm());
        Assert.NotEqual(unmarked, change.Password2LabelColor);
        // Only the mismatched confirmation is marked; the empty code is not checked in change
        // mode.
        Assert.Equal(unmarked, change.CodeLabelColor);
        change.ConfirmPassword = "Abcdefg1!";
        Assert.True(change.ValidatePasswordForm());
    }
}
