// Stand-in of Plugin.Fingerprint: the reader from the setting DEVICE_FINGERPRINT, read when called:
// unset = no reader; "ok" = the finger is accepted; "fail" (or anything else) = refused.
using System;
using System.Threading.Tasks;
using Plugin.Fingerprint.Abstractions;

namespace Plugin.Fingerprint.Abstractions
{
    public class AuthenticationRequestConfiguration
    {
        public AuthenticationRequestConfiguration(string title, string reason) { Title = title; Reason = reason; }
        public string Title { get; }
        public string Reason { get; }
    }

    public class FingerprintAuthenticationResult
    {
        public bool Authenticated { get; set; }
    }

    public class FingerprintReader
    {
        static string Setting => Environment.GetEnvironmentVariable("DEVICE_FINGERPRINT");
        public Task<bool> IsAvailableAsync(bool allowAlternativeAuthentication = false) => Task.FromResult(!string.IsNullOrEmpty(Setting));
        public Task<FingerprintAuthenticationResult> AuthenticateAsync(AuthenticationRequestConfiguration configuration)
            => Task.FromResult(new FingerprintAuthenticationResult { Authenticated = Setting == "ok" });
    }
}

namespace Plugin.Fingerprint
{
    public static class CrossFingerprint
    {
        public static FingerprintReader Current { get; } = new FingerprintReader();
    }
}
