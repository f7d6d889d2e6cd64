using System;

namespace PrideNex.Models
{
    /// <summary>
    /// An access token of this client (client credentials), with its scope and expiry.
    /// </summary>
    public class ClientAccessToken
    {
        public string AccessToken { get; set; }
        public DateTime ExpiresAt { get; set; }
        public string Scope { get; set; }

        public bool IsExpired => DateTime.UtcNow >= ExpiresAt;
    }
}
