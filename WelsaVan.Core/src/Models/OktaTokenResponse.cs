/*
 * Maps a token endpoint reply with snake_case keys. A successful reply fills the tokens and
 * expires_in, given in seconds; an error reply fills Error and ErrorDescription. Auth also builds
 * instances itself with only Error set when it cannot reach the endpoint.
 */
using Newtonsoft.Json;

namespace WelsaVan.Core.Models;

public class OktaTokenResponse
{
    [JsonProperty("expires_in")]
    public int ExpiresIn { get; set; }

    [JsonProperty("token_type")]
    public string TokenType { get; set; } = string.Empty;

    [JsonProperty("access_token")]
    public string AccessToken { get; set; } = string.Empty;

    [JsonProperty("scope")]
    public string Scope { get; set; } = string.Empty;

    [JsonProperty("refresh_token")]
    public string RefreshToken { get; set; } = string.Empty;

    [JsonProperty("id_token")]
    public string IDToken { get; set; } = string.Empty;

    [JsonProperty("error")]
    public string Error { get; set; } = string.Empty;

    [JsonProperty("error_description")]
    public string ErrorDescription { get; set; } = string.Empty;
}
