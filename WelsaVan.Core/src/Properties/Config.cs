using System.Diagnostics.CodeAnalysis;

namespace WelsaVan.Core.Properties;

public static class Config
{
    /// <summary>
    /// True when any loaded assembly name starts with "xunit", which is how Auth skips device-only
    /// connectivity checks.
    /// </summary>
    public static readonly bool IsRunningFromXUnit =
    AppDomain.CurrentDomain.GetAssemblies().Any(a =>
        a.FullName != null && a.FullName.ToLowerInvariant().StartsWith("xunit"));


    /// <summary>
    /// Base URLs are put together once, when the type is initialized.
    /// </summary>
    static readonly string HttpsPath = "https://";

    /// <summary>
    /// The WELSAVAN_SERVER setting (for example http://127.0.0.1:5080): when set, the API, account
    /// and token addresses use it in place of their fixed hosts, keeping their paths.
    /// </summary>
    static readonly string? Server = Environment.GetEnvironmentVariable("WELSAVAN_SERVER") is { Length: > 0 } server ? server.TrimEnd('/') : null;
    public static readonly string IosKey = "IOS_APP_KEY_PLACEHOLDER";
    public static readonly string AndroidKey = "ANDROID_APP_KEY_PLACEHOLDER";
    internal static readonly string ApiUrl = Server ?? HttpsPath + "api.memberportal.example";
    internal static readonly string AuthUrl = Server ?? HttpsPath + "auth.memberportal.example";
    internal static readonly string OktaClientId = "OKTA_CLIENT_ID_PLACEHOLDER";
    internal static readonly string OktaTokenUrl = (Server ?? HttpsPath + "identity.memberportal.example") + "/oauth2/AUTH_SERVER_ID_PLACEHOLDER/v1/token";
}
