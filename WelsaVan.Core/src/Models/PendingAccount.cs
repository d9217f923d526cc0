namespace WelsaVan.Core.Models;

using Newtonsoft.Json;

/// <summary>
/// The account service's answer to a sign-up lookup or a password change: StatusCode 200 with the
/// Token and UserId that the later sign-up steps send, or an Error and Message.
/// </summary>
public class PendingAccount
{
    [JsonProperty("statusCode")]
    public int StatusCode { get; set; }

    [JsonProperty("error")]
    public string Error { get; set; } = string.Empty;

    [JsonProperty("message")]
    public string Message { get; set; } = string.Empty;

    [JsonProperty("token")]
    public string Token { get; set; } = string.Empty;

    [JsonProperty("userId")]
    public string UserId { get; set; } = string.Empty;
}
