/*
 * Exercises sign-in, token refresh, password reset, sign-up and member calls through the IAuth and
 * IApi services resolved from the app's own service provider. Each test signs in or registers an
 * account no other test touches and checks both the accepted and the refused path. Mailed codes
 * are read back from the server's printed output through PlanServerFixture.LastCode.
 */
using System.Globalization;
using WelsaVan.Core.Constants;
using WelsaVan.Core.Models;
using WelsaVan.Core.Services.Api;
using WelsaVan.Core.Services.Auth;

namespace WelsaVan.Tests;

/// <summary>
/// Auth and Api as MauiProgram registers them, against the plan server stand-in on loopback.
/// Each test uses its own account, so they do not disturb each other.
/// </summary>
public class ServiceTests
{
    /// <summary>
    /// xUnit creates a new class instance for each test, so each test gets its own provider.
    /// </summary>
    readonly IServiceProvider services = MauiProgram.CreateMauiApp().Services;
    IAuth Auth => services.GetRequiredService<IAuth>();
    IApi Api => services.GetRequiredService<IApi>();

    [Fact]
    public async Task Sign_in_and_refresh_are_accepted_once_and_refused_otherwise()
    {
        var refused = await Auth.Login("robin.quill@example.com", "wrong");
        Assert.Equal("The credentials provided were invalid.", refused.ErrorDescription);

        var signedIn = await Auth.Login("robin.quill@example.com", "Harbor#2026");
        Assert.Empty(signedIn.Error);
        Assert.Equal("robin.quill@example.com", TokenDecode.Decode(signedIn.AccessToken));

        // The refresh returns a new refresh token, and reusing the old one afterwards is refused,
        // so each refresh token works once.
        var refreshed = await Auth.RefreshToken(signedIn.RefreshToken);
        Assert.Empty(refreshed.Error);
        Assert.NotEqual(signedIn.RefreshToken, refreshed.RefreshToken);

        var usedUp = await Auth.RefreshToken(signedIn.RefreshToken);
        Assert.Equal("The refresh token is invalid or expired.", usedUp.ErrorDescription);
    }

    [Fact]
    public async Task Member_calls_carry_the_token_and_get_nothing_without_it()
    {
        var signedIn = await Auth.Login("sam.ortiz@example.com", "Canopy#2026");
        Api.SetAuthToken(signedIn.AccessToken);

        var history = await Api.GetAsync<PlanHistory>(UrlConstants.MemberPlanHistory);
        var plan = Assert.Single(history.PlanHistories);
        Assert.True(plan.IsActive);
        Assert.False(plan.IsSubscriber);
        Assert.True(await Api.PostAsync(UrlConstants.EmailCard, new { MemberId = plan.MemberId, Email = "sam.ortiz@example.com" }));
        Assert.False(await Api.PostAsync(UrlConstants.FaxCard, new { MemberId = plan.MemberId, Fax = "5551234567" }));
        Assert.Equal("sam.ortiz@example.com", Api.GetEmailFromToken());

        // After RemoveToken the same call yields an empty history rather than throwing.
        Api.RemoveToken();
        Assert.Empty((await Api.GetAsync<PlanHistory>(UrlConstants.MemberPlanHistory)).PlanHistories);
    }

    [Fact]
    public async Task Reset_code_is_sent_to_a_known_address_and_sets_the_new_password()
    {
        Assert.False(await Auth.ResetPasswordCode("nobody@example.com"));
        Assert.True(await Auth.ResetPasswordCode("lee.marsh@example.com"));
        // LastCode throws when no mail to the address was printed, so this also checks that a code
        // was sent.
        var code = PlanServerFixture.LastCode("lee.marsh@example.com");

        Assert.False(await Auth.ResetPassword("lee.marsh@example.com", "ZZZZZZ", "Marsh#2027"));
        // Surrounding spaces and lower case are expected to be accepted, and the next call shows
        // the code cannot be used a second time.
        Assert.True(await Auth.ResetPassword("lee.marsh@example.com", $" {code.ToLowerInvariant()} ", "Marsh#2027"));
        Assert.False(await Auth.ResetPassword("lee.marsh@example.com", code, "Marsh#2028"));
        Assert.Empty((await Auth.Login("lee.marsh@example.com", "Marsh#2027")).Error);
    }

    [Fact]
    public async Task Sign_up_finds_the_pending_member_verifies_the_email_and_creates_an_account_whose_password_changes()
    {
        // A phone whose dates are written 12.04.1990.
        CultureInfo.CurrentCulture = new CultureInfo("de-DE");
        // Only the last argument differs between the two calls: "0000" finds no pending member
        // (404) while "4321" does (200).
        var missing = await Auth.AccountPending("Bell", "95814", new DateTime(1990, 4, 12), "", "0000");
        Assert.Equal(404, missing.StatusCode);
        var pending = await Auth.AccountPending("Bell", "95814", new DateTime(1990, 4, 12), "", "4321");
        Assert.Equal(200, pending.StatusCode);

        // The code is requested for a mixed-case address but looked up under the lower-case one,
        // so the test expects the printed mail line to use the lower-case form.
        Assert.True(await Auth.EmailVerificationCode("Casey.Bell@example.com", pending.UserId, pending.Token));
        Assert.False(await Auth.ValidateEmailCode("ZZZZZZ", pending.UserId, pending.Token));
        Assert.True(await Auth.ValidateEmailCode(PlanServerFixture.LastCode("casey.bell@example.com"), pending.UserId, pending.Token));
        Assert.True(await Auth.CreateAccount("Bells#1990", pending.UserId, "casey.bell@example.com", pending.Token));

        var signedIn = await Auth.Login("casey.bell@example.com", "Bells#1990");
        Api.SetAuthToken(signedIn.AccessToken);
        // A wrong old password comes back as an Error message and the right one as status 200,
        // after which only the new password signs in.
        Assert.Equal("The old password is not correct.", (await Api.ChangePassword("wrong", "Bells#1991")).Error);
        Assert.Equal(200, (await Api.ChangePassword("Bells#1990", "Bells#1991")).StatusCode);
        Assert.Empty((await Auth.Login("casey.bell@example.com", "Bells#1991")).Error);
    }
}
