// Stand-in for Plugin.Fingerprint's abstractions (the package is not served here): the types the
// app's sign-in code calls.
namespace Plugin.Fingerprint.Abstractions;

public enum AuthenticationType
{
    None,
    Fingerprint,
    Face
}

/// <summary>
/// Unlike the library, whose first status is Unknown, Succeeded comes first here, so a result with
/// Status left unset counts as authenticated.
/// </summary>
public enum FingerprintAuthenticationResultStatus
{
    Succeeded,
    Failed,
    Canceled,
    NotAvailable
}

public class AuthenticationRequestConfiguration
{
    public AuthenticationRequestConfiguration(string title, string reason)
    {
        Title = title;
        Reason = reason;
    }

    public string Title { get; }
    public string Reason { get; }
}

public class FingerprintAuthenticationResult
{
    public bool Authenticated => Status == FingerprintAuthenticationResultStatus.Succeeded;
    public FingerprintAuthenticationResultStatus Status { get; set; }
}

public interface IFingerprint
{
    Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false);
    Task<AuthenticationType> GetAuthenticationTypeAsync();
    Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default);
}
