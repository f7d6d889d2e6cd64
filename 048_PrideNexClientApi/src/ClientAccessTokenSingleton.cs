using System;
using System.Threading.Tasks;

using PrideNex.Configuration;
using PrideNex.Models;

using Thinktecture.IdentityModel.Client;

namespace PrideNex.ClientApi
{
    /// <summary>
    /// Client access token singleton.  For obtaining an access token for the client this service represents (not users).
    /// NOTE: The Client Credentials Scope for this client MUST include any scopes you wish to access for this token.
    /// </summary>
    public class ClientAccessTokenSingleton
    {
        // Instance
        private static readonly Lazy<ClientAccessTokenSingleton> _instance = new Lazy<ClientAccessTokenSingleton>(() => new ClientAccessTokenSingleton());

        private ClientAccessTokenSingleton() { }

        /// <summary>
        /// A single token is cached for the whole process, whatever the scope. Asking for a
        /// different scope replaces it, so callers alternating between two scopes fetch a new token
        /// every time.
        /// </summary>
        private static ClientAccessToken clientAccessToken;

        /// <summary>
        /// Instance of the singleton.
        /// </summary>
        public static ClientAccessTokenSingleton Instance
        {
            // Lazy<T> defaults to thread-safe creation, so only one instance is ever built.
            get { return _instance.Value; }
        }

        /// <summary>
        /// Get a client access token async.
        /// </summary>
        /// <param name="scope">Optional scope.  NOTE: The Client Credentials Scope for this client MUST include any scopes you wish to access for this token.</param>
        /// <returns>Client access token.</returns>
        public async Task<ClientAccessToken> TokenAsync(string scope = null)
        {
            // Scopes are compared as plain strings. Null matches only null, and the same scopes in
            // another order count as different.
            var token = clientAccessToken;
            if (token == null || token.IsExpired || token.Scope != scope)
            {
                var tokenClient = new OAuth2Client(new Uri(OpenIdConfigurationManager.TokenEndpoint),
                    OpenIdConfigurationManager.ClientCredentialsClientId, OpenIdConfigurationManager.ClientCredentialsClientSecret,
                    OAuth2Client.ClientAuthenticationStyle.BasicAuthentication);

                var response = await tokenClient.RequestClientCredentialsAsync(scope);

                // Error is preferred, and HttpErrorReason is used only when Error is null. A
                // failure leaves any previously cached token in place.
                if (response.IsError || response.IsHttpError)
                {
                    throw new PrideNexException(string.Format("Get Client Access Token failed. Reason: {0}", response.Error ?? response.HttpErrorReason));
                }

                // ExpiresAt is counted from when the response arrived, so it falls slightly after
                // the server's own expiry. ExpiresIn 3600 received at 10:00:05 gives 11:00:05.
                clientAccessToken = token = new ClientAccessToken
                {
                    AccessToken = response.AccessToken,
                    ExpiresAt = DateTime.UtcNow.AddSeconds(response.ExpiresIn),
                    Scope = scope
                };
            }

            return token;
        }

        /// <summary>
        /// Get a client access token.
        /// </summary>
        /// <param name="scope">Optional scope.  NOTE: The Client Credentials Scope for this client MUST include any scopes you wish to access for this token.</param>
        /// <returns>Client access token.</returns>
        public ClientAccessToken Token(string scope = null)
        {
            var token = clientAccessToken;
            if (token == null || token.IsExpired || token.Scope != scope)
            {
                var tokenClient = new OAuth2Client(new Uri(OpenIdConfigurationManager.TokenEndpoint),
                    OpenIdConfigurationManager.ClientCredentialsClientId, OpenIdConfigurationManager.ClientCredentialsClientSecret,
                    OAuth2Client.ClientAuthenticationStyle.BasicAuthentication);

                // Running the request on the thread pool keeps its continuations off the caller's
                // synchronization context while this thread blocks. GetResult rethrows the
                // original exception rather than an AggregateException.
                var response = Task.Run(() => tokenClient.RequestClientCredentialsAsync(scope)).GetAwaiter().GetResult();

                if (response.IsError || response.IsHttpError)
                {
                    throw new PrideNexException(string.Format("Get Client Access Token failed. Reason: {0}", response.Error ?? response.HttpErrorReason));
                }

                clientAccessToken = token = new ClientAccessToken
                {
                    AccessToken = response.AccessToken,
                    ExpiresAt = DateTime.UtcNow.AddSeconds(response.ExpiresIn),
                    Scope = scope
                };
            }

            return token;
        }
    }
}
