// Replacement for Thinktecture.IdentityModel.Client (not served by any registry): the members that
// 023_PrideNexDesktop and 048_PrideNexClientApi call, handing the OAuth2 work on to the IdentityModel package.
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Threading.Tasks;
using IdentityModel.Client;

namespace Thinktecture.IdentityModel.Client
{
    public class OAuth2Client
    {
        public enum ClientAuthenticationStyle
        {
            BasicAuthentication,
            PostValues
        }

        private readonly Uri address;
        private readonly string clientId;
        private readonly string clientSecret;
        private readonly ClientAuthenticationStyle style;

        public OAuth2Client(Uri address)
        {
            this.address = address;
        }

        public OAuth2Client(Uri address, string clientId, string clientSecret)
            : this(address, clientId, clientSecret, ClientAuthenticationStyle.BasicAuthentication)
        {
        }

        public OAuth2Client(Uri address, string clientId, string clientSecret, ClientAuthenticationStyle style)
        {
            this.address = address;
            this.clientId = clientId;
            this.clientSecret = clientSecret;
            this.style = style;
        }

        public string CreateAuthorizeUrl(string clientId, string responseType, string scope, string redirectUri, string state, string nonce)
        {
            return new RequestUrl(address.AbsoluteUri).CreateAuthorizeUrl(clientId, responseType, scope, redirectUri, state, nonce);
        }

        public Task<TokenResponse> RequestClientCredentialsAsync(string scope = null)
        {
            return Send(client => client.RequestClientCredentialsTokenAsync(Fill(new ClientCredentialsTokenRequest { Scope = scope })));
        }

        public Task<TokenResponse> RequestAuthorizationCodeAsync(string code, string redirectUri)
        {
            return Send(client => client.RequestAuthorizationCodeTokenAsync(Fill(new AuthorizationCodeTokenRequest { Code = code, RedirectUri = redirectUri })));
        }

        public Task<TokenResponse> RequestRefreshTokenAsync(string refreshToken)
        {
            return Send(client => client.RequestRefreshTokenAsync(Fill(new RefreshTokenRequest { RefreshToken = refreshToken })));
        }

        private T Fill<T>(T request) where T : ProtocolRequest
        {
            request.Address = address.AbsoluteUri;
            request.ClientId = clientId;
            request.ClientSecret = clientSecret;
            request.ClientCredentialStyle = style == ClientAuthenticationStyle.BasicAuthentication
                ? ClientCredentialStyle.AuthorizationHeader : ClientCredentialStyle.PostBody;
            return request;
        }

        private static async Task<TokenResponse> Send(Func<HttpClient, Task<global::IdentityModel.Client.TokenResponse>> request)
        {
            using (var client = new HttpClient())
                return new TokenResponse(await request(client).ConfigureAwait(false));
        }
    }

    public class TokenResponse
    {
        private readonly global::IdentityModel.Client.TokenResponse response;

        internal TokenResponse(global::IdentityModel.Client.TokenResponse response)
        {
            this.response = response;
        }

        public bool IsError => response.IsError;
        public bool IsHttpError => response.ErrorType == ResponseErrorType.Http || response.ErrorType == ResponseErrorType.Exception;
        public string Error => response.ErrorType == ResponseErrorType.Protocol ? response.Error : null;
        public string HttpErrorReason => response.IsError ? response.Error : null;
        public string AccessToken => response.AccessToken;
        public string IdentityToken => response.IdentityToken;
        public string RefreshToken => response.RefreshToken;
        public long ExpiresIn => response.ExpiresIn;
    }

    /// <summary>
    /// The answer of the authorize endpoint, read from the callback URL (query or fragment).
    /// </summary>
    public class AuthorizeResponse
    {
        private readonly global::IdentityModel.Client.AuthorizeResponse response;

        public AuthorizeResponse(string raw)
        {
            response = new global::IdentityModel.Client.AuthorizeResponse(raw);
        }

        public string Code => response.Code;
        public string State => response.State;
        public string Error => response.Error;
    }

    public static class Base64Url
    {
        public static string Encode(byte[] arg)
        {
            return global::IdentityModel.Base64Url.Encode(arg);
        }
    }
}
