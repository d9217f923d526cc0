// Stand-in for the phone's fingerprint sensor (Plugin.Fingerprint's CrossFingerprint; no device
// here): it reports a fingerprint sensor and authenticates as an enrolled finger would, printing
// each request.
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint;

public static class CrossFingerprint
{
    public static IFingerprint Current { get; } = new EnrolledFingerprint();

    sealed class EnrolledFingerprint : IFingerprint
    {
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(true);

        public Task<AuthenticationType> GetAuthenticationTypeAsync() => Task.FromResult(AuthenticationType.Fingerprint);

        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration authRequestConfig, CancellationToken cancellationToken = default)
        {
            Console.WriteLine($"[fingerprint] {authRequestConfig.Title}: {authRequestConfig.Reason} (finger accepted)");
            return Task.FromResult(new FingerprintAuthenticationResult { Status = FingerprintAuthenticationResultStatus.Succeeded });
        }
    }
}
