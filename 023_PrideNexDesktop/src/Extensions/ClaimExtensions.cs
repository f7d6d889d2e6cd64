using System;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using PrideNex.Configuration;

namespace PrideNex.Extensions
{
    /// <summary>
    /// Claims of a signed-in user: the token validation values, the user info, and the token expiry times
    /// kept as "expires_at" and "refresh_expires_at" (UTC, round-trip format).
    /// </summary>
    public static class ClaimExtensions
    {
        // Protocol values of a validated token that are not claims about the user.
        private static readonly HashSet<string> protocolValues = new HashSet<string>
        {
            "iss", "aud", "exp", "nbf", "iat", "at_hash", "c_hash", "auth_time", "refresh_expires_in"
        };

        public static IEnumerable<Claim> ToFilteredClaims(this IDictionary<string, string> values)
        {
            return values.Where(v => !protocolValues.Contains(v.Key)).Select(v => new Claim(v.Key, v.Value ?? ""));
        }

        public static IEnumerable<Claim> ToClaims(this IDictionary<string, string> values)
        {
            return values.Select(v => new Claim(v.Key, v.Value ?? ""));
        }

        public static Claim CreateExpiresAtClaim(this long expiresIn)
        {
            return new Claim("expires_at", DateTime.UtcNow.AddSeconds(expiresIn).ToString("o"));
        }

        public static Claim CreateRefreshExpiresAtClaim(this int refreshExpiresIn)
        {
            return new Claim("refresh_expires_at", DateTime.UtcNow.AddSeconds(refreshExpiresIn).ToString("o"));
        }

        public static bool IsAccessTokenExpired(this IEnumerable<Claim> claims)
        {
            return IsPast(claims, "expires_at");
        }

        public static bool IsRefreshTokenExpired(this IEnumerable<Claim> claims)
        {
            return IsPast(claims, "refresh_expires_at");
        }

        public static string GetRefreshToken(this IEnumerable<Claim> claims)
        {
            return claims.FirstOrDefault(c => c.Type == "refresh_token")?.Value;
        }

        /// <summary>
        /// Asks the sign-in server's user info endpoint about the owner of the access token.
        /// </summary>
        public static async Task<Dictionary<string, string>> QueryUserInfoAsync(this string accessToken)
        {
            using (var client = new HttpClient())
            {
                client.SetBearerToken(accessToken);
                var response = await client.GetAsync(OpenIdConfigurationManager.UserInfoEndpoint).ConfigureAwait(false);
                response.EnsureSuccessStatusCode();
                return await response.Content.ReadAsAsync<Dictionary<string, string>>().ConfigureAwait(false);
            }
        }

        // A missing or unreadable time counts as expired.
        private static bool IsPast(IEnumerable<Claim> claims, string type)
        {
            DateTime at;
            string value = claims.FirstOrDefault(c => c.Type == type)?.Value;
            return value == null || !DateTime.TryParse(value, CultureInfo.InvariantCulture, DateTimeStyles.RoundtripKind, out at)
                || at <= DateTime.UtcNow;
        }
    }
}
