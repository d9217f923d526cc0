/*
 * Handles sign-in and account setup over an HttpClient passed in. Login and RefreshToken post
 * OAuth grants to the token url taken from Config. The reset and pending-account methods call
 * UrlConstants endpoints. Every method changes the shared client's DefaultRequestHeaders before
 * its request, either clearing them or setting Authorization to createUserToken, so header state
 * carries from one call into the next until it is cleared. Failures come back as false or as
 * error-filled objects rather than exceptions; some failures also go to Sentry or show an alert on
 * the main page.
 */
using WelsaVan.Core.Constants;
using WelsaVan.Core.Models;
using WelsaVan.Core.Properties;

using Newtonsoft.Json;

using Sentry;

using System.Globalization;
using System.Net.Http.Headers;

namespace WelsaVan.Core.Services.Auth;

public class Auth : IAuth
{
    /// <summary>
    /// Its default headers are shared by every method here, so each method clears or sets them
    /// before sending.
    /// </summary>
    readonly HttpClient _client;
    /// <summary>
    /// Copied from Config when the object is built.
    /// </summary>
    readonly string oktaClientId = Config.OktaClientId;
    readonly string oktaTokenUrl = Config.OktaTokenUrl;

    public Auth(HttpClient client)
    {
        _client = client;
    }

    /// <summary>
    /// Posts a password grant. The reply is parsed whatever the status, so an OAuth error such as
    /// invalid_grant comes back in Error and ErrorDescription instead of as an exception.
    /// </summary>
    public async Task<OktaTokenResponse> Login(string username, string password)
    {
        try
        {
            // Skipped when an xUnit assembly is loaded, so tests reach the HTTP call whatever the
            // device's network state.
            if (!Config.IsRunningFromXUnit && Connectivity.Current.NetworkAccess == NetworkAccess.None)
                return new OktaTokenResponse() { Error = "Error", ErrorDescription = "No Internet Connection" };
            // Removes any Authorization header left by the pending-user methods before the token
            // request.
            _client.DefaultRequestHeaders.Clear();

            // The offline_access scope asks for a refresh token, which RefreshToken later
            // exchanges. client_id is sent with no client secret.
            Dictionary<string, string> authValues = new()
            {
                { "grant_type", "password" },
                { "username", username },
                { "password", password },
                { "scope", "openid offline_access" },
                { "client_id", oktaClientId },
                { "token_endpoint_auth_method", "none" }
            };
            _client.DefaultRequestHeaders.TryAddWithoutValidation("Content-Type", "application/x-www-form-urlencoded; charset=utf-8");
            FormUrlEncodedContent content = new(authValues);

            HttpResponseMessage response = await _client.PostAsync(oktaTokenUrl, content);

            string json = await response.Content.ReadAsStringAsync();
            OktaTokenResponse? r = JsonConvert.DeserializeObject<OktaTokenResponse>(json);
            if (r != null)
                return r;
            // Reached when the body is empty or "null".
            return new OktaTokenResponse() { Error = "Error", ErrorDescription = "Unknown Error" };
        }
        catch
        {
            return new OktaTokenResponse() { Error = "Error", ErrorDescription = "Unknown Error" };
        }
    }

    /// <summary>
    /// Uses the same flow as Login with a refresh_token grant; the reply, including any new tokens
    /// or an error, is returned as parsed.
    /// </summary>
    public async Task<OktaTokenResponse> RefreshToken(string refreshToken)
    {
        try
        {
            if (!Config.IsRunningFromXUnit && Connectivity.Current.NetworkAccess == NetworkAccess.None)
                return new OktaTokenResponse() { Error = "Error", ErrorDescription = "No Internet Connection" };
            _client.DefaultRequestHeaders.Clear();

            FormUrlEncodedContent content = new(new Dictionary<string, string>()
            {
                    { "grant_type", "refresh_token" },
                    { "scope", "openid offline_access" },
                    { "client_id", oktaClientId },
                    { "refresh_token", refreshToken },
            });

            HttpResponseMessage response = await _client.PostAsync(oktaTokenUrl, content);

            OktaTokenResponse? r = JsonConvert.DeserializeObject<OktaTokenResponse>(await response.Content.ReadAsStringAsync());
            if (r != null)
                return r;
            return new OktaTokenResponse() { Error = "Error", ErrorDescription = "Unknown Error" };
        }
        catch
        {
            return new OktaTokenResponse() { Error = "Error", ErrorDescription = "Unknown Error" };
        }
    }

    /// <summary>
    /// Trims and upper-cases the code, so " ab12 " is sent as "AB12", and PUTs it with the email
    /// and new password to PasswordReset. Only the status decides the result.
    /// </summary>
    public async Task<bool> ResetPassword(string email, string code, string newPass)
    {
        try
        {
            _client.DefaultRequestHeaders.Clear();
            FormUrlEncodedContent content = new(new Dictionary<string, string>()
            {
                    { "email", email },
                    { "code", code.Trim().ToUpperInvariant() },
                    { "newPassword", newPass }
            });

            HttpResponseMessage response = await _client.PutAsync(UrlConstants.PasswordReset, content);

            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            SentrySdk.CaptureException(ex);
            // The alert is not awaited, so false returns at once. The null checks mean no alert
            // appears when there is no application or main page.
            Application.Current?.MainPage?.DisplayAlert("Error", "Internet Connection Error", "OK");
            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// POSTs only the trimmed email to the same PasswordReset url that ResetPassword PUTs to.
    /// </summary>
    public async Task<bool> ResetPasswordCode(string email)
    {
        try
        {
            _client.DefaultRequestHeaders.Clear();
            FormUrlEncodedContent content = new(new Dictionary<string, string>()
            {
                    { "email", email.Trim() }
            });

            HttpResponseMessage response = await _client.PostAsync(UrlConstants.PasswordReset, content);

            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            SentrySdk.CaptureException(ex);
            Application.Current?.MainPage?.DisplayAlert("Error", "Internet Connection Error", "OK");
            return false;
        }
        catch (Exception ex)
        {
            SentrySdk.CaptureException(ex);
            return false;
        }
    }

    /// <summary>
    /// Sends last name, zip and birthday as MM/dd/yyyy in the invariant culture, so 4 March 1990
    /// becomes "03/04/1990". It adds memberId when given, otherwise ssn. If memberId is empty and
    /// ssn is null, Trim throws and the general catch returns an Unknown result.
    /// </summary>
    public async Task<PendingAccount> AccountPending(string lastName, string zipCode, DateTime birthday, string memberId, string ssn)
    {
        try
        {
            _client.DefaultRequestHeaders.Clear();

            Dictionary<string, string> data = new()
            {
                { "lastName", lastName.Trim() },
                { "zipCode", zipCode.Trim() },
                { "birthday", birthday.ToString("MM/dd/yyyy", CultureInfo.InvariantCulture) }
            };

            if (!string.IsNullOrEmpty(memberId))
            {
                data.Add("memberId", memberId.Trim());
            }
            else
            {
                data.Add("ssn", ssn.Trim());
            }

            FormUrlEncodedContent content = new(data);

            HttpResponseMessage response = await _client.PostAsync(UrlConstants.AccountPending, content);

            // Parsed whatever the status, so a server error body fills StatusCode, Error and
            // Message. A null result becomes a 500 Unknown.
            PendingAccount? resp = JsonConvert.DeserializeObject<PendingAccount>(await response.Content.ReadAsStringAsync());

            resp ??= new PendingAccount()
            {
                StatusCode = (int)System.Net.HttpStatusCode.InternalServerError,
                Error = "Unknown",
                Message = "Unkown Error"
            };

            return resp;
        }
        catch (HttpRequestException ex)
        {
            // Connection failures are returned with the exception's message and are not sent to
            // Sentry, unlike the general catch below.
            return new PendingAccount() { StatusCode = (int)System.Net.HttpStatusCode.InternalServerError, Error = "Internet Connection Error", Message = ex.Message };
        }
        catch (Exception ex)
        {
            SentrySdk.CaptureException(ex);
            return new PendingAccount() { StatusCode = (int)System.Net.HttpStatusCode.InternalServerError, Error = "Unknown", Message = ex.Message };
        }
    }

    /// <summary>
    /// Lower-cases the trimmed email and PUTs it to the UserPending url for userId.
    /// </summary>
    public async Task<bool> EmailVerificationCode(string email, string userId, string createUserToken)
    {
        try
        {
            FormUrlEncodedContent content = new(new Dictionary<string, string>()
            {
                    { "email", email.Trim().ToLowerInvariant() }
            });

            // Sets createUserToken as a bare scheme header. It stays on the shared client until a
            // method that clears headers runs.
            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(createUserToken);

            HttpResponseMessage response = await _client.PutAsync(string.Format(UrlConstants.UserPending, userId), content);

            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            SentrySdk.CaptureException(ex);
            Application.Current?.MainPage?.DisplayAlert("Error", "Internet Connection Error", "OK");
            return false;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// PUTs the trimmed, upper-cased code to the same UserPending url that EmailVerificationCode
    /// uses; only the form field differs.
    /// </summary>
    public async Task<bool> ValidateEmailCode(string code, string userId, string createUserToken)
    {
        try
        {
            FormUrlEncodedContent content = new(new Dictionary<string, string>()
            {
                    { "verificationCode", code.Trim().ToUpperInvariant()  }
            });

            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(createUserToken);

            HttpResponseMessage response = await _client.PutAsync(string.Format(UrlConstants.UserPending, userId), content);

            return response.IsSuccessStatusCode;
        }
        catch (HttpRequestException ex)
        {
            SentrySdk.CaptureException(ex);
            Application.Current?.MainPage?.DisplayAlert("Error", "Internet Connection Error", "OK");
            return false;
        }
        catch (Exception ex)
        {
            SentrySdk.CaptureException(ex);
            return false;
        }
    }

    /// <summary>
    /// Runs two requests in order. First it PUTs the password to UserPending, and only if that
    /// succeeds does it POST an empty form to CreateAccount. Both requests carry createUserToken.
    /// </summary>
    public async Task<bool> CreateAccount(string password, string userId, string email, string createUserToken)
    {
        try
        {

            FormUrlEncodedContent content = new(new Dictionary<string, string>()
            {
                    { "password", password}
            });

            _client.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(createUserToken);

            HttpResponseMessage responseMessage = await _client.PutAsync(string.Format(UrlConstants.UserPending, userId), content);

            if (!responseMessage.IsSuccessStatusCode)
            {
                PendingAccount? error = JsonConvert.DeserializeObject<PendingAccount>(await responseMessage.Content.ReadAsStringAsync());

                // Closes any open popups, with animation, before showing the server's message.
                if (Mopups.Services.MopupService.Instance.PopupStack.Any())
                    await Mopups.Services.MopupService.Instance.PopAllAsync(true);
                // If the body does not parse, error is null and the alert shows with no message
                // text. The alert is not awaited.
                Application.Current?.MainPage?.DisplayAlert("Error", error?.Message, "OK");
                return false;
            }

            // The second request carries no fields, but PostAsync still gets an empty form body.
            content = new(new Dictionary<string, string>() { });

            HttpResponseMessage response = await _client.PostAsync(string.Format(UrlConstants.CreateAccount, userId), content);

            if (!response.IsSuccessStatusCode)
            {
                PendingAccount? error = JsonConvert.DeserializeObject<PendingAccount>(await response.Content.ReadAsStringAsync());

                if (Mopups.Services.MopupService.Instance.PopupStack.Any())
                    await Mopups.Services.MopupService.Instance.PopAllAsync(true);
                Application.Current?.MainPage?.DisplayAlert("Error", error?.Message, "OK");
                return false;
            }

            return true;
        }
        catch (HttpRequestException ex)
        {
            SentrySdk.CaptureException(ex);
            Application.Current?.MainPage?.DisplayAlert("Error", "Internet Connection Error", "OK");
            return false;
        }
        catch (Exception ex)
        {
            SentrySdk.CaptureException(ex);
            return false;
        }
    }
}
