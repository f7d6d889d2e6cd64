using System.Configuration;

namespace PrideNex.Configuration
{
    /// <summary>
    /// Addresses and client settings of the sign-in (OpenID Connect) and licence servers, read from the
    /// application's appSettings ("PrideNex.Authority", "PrideNex.LicenseApiBaseUri", "PrideNex.ClientId", ...).
    /// The endpoints are the authority's connect/* paths.
    /// </summary>
    public static class OpenIdConfigurationManager
    {
        public static string Authority { get; set; } = Setting("Authority", "http://127.0.0.1:5200").TrimEnd('/');
        public static string LicenseApiBaseUri { get; set; } = Setting("LicenseApiBaseUri", "http://127.0.0.1:5200/licensing");

        public static string ClientId { get; set; } = Setting("ClientId", "");
        public static string ClientSecret { get; set; } = Setting("ClientSecret", "");
        public static string ClientCredentialsClientId { get; set; } = Setting("ClientCredentialsClientId", "");
        public static string ClientCredentialsClientSecret { get; set; } = Setting("ClientCredentialsClientSecret", "");
        public static string RedirectUri { get; set; } = Setting("RedirectUri", "http://localhost/callback");
        public static string ResponseType { get; set; } = Setting("ResponseType", "code");
        public static string Scope { get; set; } = Setting("Scope", "openid profile offline_access");

        public static string OpenIdAuthorizeEndpoint => Authority + "/connect/authorize";
        public static string TokenEndpoint => Authority + "/connect/token";
        public static string UserInfoEndpoint => Authority + "/connect/userinfo";
        public static string OpenIdEndSessionEndpoint => Authority + "/connect/endsession";
        public static string OpenIdTokenValidationEndpoint => Authority + "/connect/identitytokenvalidation";

        private static string Setting(string name, string fallback)
        {
            return ConfigurationManager.AppSettings["PrideNex." + name] ?? fallback;
        }
    }
}
