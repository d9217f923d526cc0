/*
 * Sends JSON API calls through one HttpClient obtained from ISingletonHttpClient and holds the
 * signed-in token. GetAsync and PostAsync turn a response into T. On a failed status, an empty or
 * "null" body, or a thrown exception, they hand back a new T from its parameterless constructor
 * instead of throwing. Posted data is flattened to form fields by SetFormContent. SetAuthToken and
 * RemoveToken change the client's default Authorization header, so every later request through
 * that client carries, or loses, the token.
 */
using WelsaVan.Core.Constants;
using WelsaVan.Core.Helpers;
using WelsaVan.Core.Models;

using Newtonsoft.Json;

using System.Diagnostics.CodeAnalysis;
using System.Net.Http.Headers;

namespace WelsaVan.Core.Services.Api;

public class Api : IApi
{
    /// <summary>
    /// Headers set here go on this client's DefaultRequestHeaders and hold for every later request
    /// sent through it.
    /// </summary>
    private readonly HttpClient _httpClient;
    /// <summary>
    /// Read by HasToken, ChangePassword and GetEmailFromToken; only SetAuthToken and RemoveToken
    /// change it.
    /// </summary>
    private string _token = string.Empty;

    public Api(ISingletonHttpClient singletonHttpClient)
    {
        _httpClient = singletonHttpClient.GetClient();
    }

    /// <summary>
    /// On success, the body is deserialized into T. Any other outcome yields a fresh T, so T needs
    /// a public parameterless constructor.
    /// </summary>
    public async Task<T> GetAsync<T>(string url)
    {
        try
        {
            HttpResponseMessage response = await _httpClient.GetAsync(url);
            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                T? tObject = JsonConvert.DeserializeObject<T>(json);
                if (tObject != null)
                {
                    return tObject;
                }
            }
            else
            {
                //For Analysis
                string? status = await response?.Content?.ReadAsStringAsync();
                // Records the url and the failure body as a Sentry breadcrumb, which is attached
                // to the next captured event.
                HandleBadStatus(url, status!);
            }
            // Reached after a bad status, or when a successful body deserializes to null, such as
            // an empty body or the text "null".
            return Activator.CreateInstance<T>();
        }
        catch
        {
            return Activator.CreateInstance<T>();
        }
    }

    /// <summary>
    /// Follows the same flow as GetAsync, but posts data as form fields first.
    /// </summary>
    public async Task<T> PostAsync<T>(string url, object data)
    {
        try
        {
            var content = SetFormContent(data);
            HttpResponseMessage response = await _httpClient.PostAsync(url, content);
            if (response.IsSuccessStatusCode)
            {
                string json = await response.Content.ReadAsStringAsync();
                T? tObject = JsonConvert.DeserializeObject<T>(json);
                if (tObject != null)
                    return tObject;
            }
            else
            {
                //For Analysis
                string? status = await response?.Content?.ReadAsStringAsync();
                HandleBadStatus(url, status!);
            }

            return Activator.CreateInstance<T>();
        }
        catch
        {
            return Activator.CreateInstance<T>();
        }
    }

    /// <summary>
    /// Returns only the success flag; the body is read only on failure, for the breadcrumb.
    /// </summary>
    public async Task<bool> PostAsync(string url, object data)
    {
        try
        {
            var content = SetFormContent(data);
            var response = await _httpClient.PostAsync(url, content);
            if (!response.IsSuccessStatusCode)
            {
                //For Analysis
                string? status = await response?.Content?.ReadAsStringAsync();
                HandleBadStatus(url, status!);
            }
            return response.IsSuccessStatusCode;
        }
        catch
        {
            return false;
        }
    }

    /// <summary>
    /// Serializes data to JSON, then reads it back as a string-to-string map. For example, new {
    /// code = "A B" } becomes code=A+B. A nested object or array cannot map to a string value, so
    /// deserializing throws and the calling method's catch returns its failure value.
    /// </summary>
    private static FormUrlEncodedContent SetFormContent(object data)
    {
        var dictionary = JsonConvert.DeserializeObject<Dictionary<string, string>>(JsonConvert.SerializeObject(data));
        // A null data serializes to "null" and reads back as null, so an empty form is sent.
        dictionary ??= new Dictionary<string, string>();

        return new FormUrlEncodedContent(dictionary);
    }

    /// <summary>
    /// The token becomes the header scheme with no parameter, so the header is the bare token with
    /// no "Bearer " prefix.
    /// </summary>
    public void SetAuthToken(string token)
    {
        _token = token;
        _httpClient.DefaultRequestHeaders.Authorization = new AuthenticationHeaderValue(token ?? "");
    }

    /// <summary>
    /// Checks only that a token is stored, not whether it has expired.
    /// </summary>
    public bool HasToken()
    {
        return !string.IsNullOrEmpty(_token);
    }

    public void RemoveToken()
    {
        _token = string.Empty;
        _httpClient.DefaultRequestHeaders.Authorization = null;
    }

    /// <summary>
    /// Decodes the stored token to get the email, formats it into the ChangePassword url, and sends
    /// a PUT with the old and new passwords.
    /// </summary>
    public async Task<PendingAccount> ChangePassword(string oldPass, string newPass)
    {
        try
        {
            string email = Constants.TokenDecode.Decode(_token);

            FormUrlEncodedContent content = new(new Dictionary<string, string>()
            {
                    { "oldPassword", oldPass },
                    { "newPassword", newPass }
            });

            HttpResponseMessage response = await _httpClient.PutAsync(string.Format(UrlConstants.ChangePassword, email), content);

            // The body is deserialized whatever the status, so a server error reply fills the
            // PendingAccount. A null result becomes a fixed 400 error.
            PendingAccount? resp = JsonConvert.DeserializeObject<PendingAccount>(await response.Content.ReadAsStringAsync());

            resp ??= new PendingAccount()
            {
                Error = "Error",
                Message = "Unkown Error",
                StatusCode = 400
            };

            return resp;
        }
        catch
        {
            return new PendingAccount()
            {
                Error = "Error",
                Message = "Unkown Error",
                StatusCode = 400
            };
        }
    }

    public string GetEmailFromToken()
    {
        return Constants.TokenDecode.DecodeEmail(_token);
    }

    [ExcludeFromCodeCoverage]
    private static void HandleBadStatus(string url, string status)
    {
        Sentry.SentrySdk.AddBreadcrumb(url + " ResponsePayload: " + status);
    }
}
