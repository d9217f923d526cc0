using System.Text;
using Newtonsoft.Json.Linq;

namespace WelsaVan.Core.Constants;

/// <summary>
/// Reads claims from the payload of a JWT access token; nothing is verified here.
/// </summary>
public static class TokenDecode
{
    /// <summary>The token's "sub" claim (the sign-in e-mail), or empty.</summary>
    public static string Decode(string token) => Claim(token, "sub");

    /// <summary>The token's "email" claim, or empty.</summary>
    public static string DecodeEmail(string token) => Claim(token, "email");

    static string Claim(string token, string name)
    {
        try
        {
            var payload = token.Split('.')[1].Replace('-', '+').Replace('_', '/');
            payload = payload.PadRight(payload.Length + (4 - payload.Length % 4) % 4, '=');
            var claims = JObject.Parse(Encoding.UTF8.GetString(Convert.FromBase64String(payload)));
            return claims.Value<string>(name) ?? string.Empty;
        }
        catch
        {
            return string.Empty;
        }
    }
}
