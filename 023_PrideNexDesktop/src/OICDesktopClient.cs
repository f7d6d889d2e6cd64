using System;
using System.Collections.Generic;
using System.Linq;
using System.Net.Http;
using System.Security.Claims;
using System.Threading.Tasks;
using System.Windows;
using PrideNex.Configuration;
using PrideNex.Extensions;
using Thinktecture.IdentityModel.Client;

namespace PrideNex.Desktop
{
    /// <summary>
    /// Provides the ability to interact with an OpenId Connect server.
    /// </summary>
    public class OICDesktopClient
    {
        /// <summary>
        /// This method wraps the Thinktecture library leveraging the Code Flow.
        /// </summary>
        /// <param name="onAuthorizeResponseDone">Called after the web browser has sent the HTTP GET to the callback URI.  The message has been received at this point.</param>
        /// <param name="onWindowClosed">Called after the window has closed for any reason.</param>
        public void CreateCodeFlow(string nonce, string state, Window owner, Func<AuthorizeResponse, Task> onAuthorizeResponseDone, Func<Task> onWindowClosed)
        {
            var client = new OAuth2Client(new Uri(OpenIdConfigurationManager.OpenIdAuthorizeEndpoint));
            string startUrl = client.CreateAuthorizeUrl(OpenIdConfigurationManager.ClientId, OpenIdConfigurationManager.ResponseType, OpenIdConfigurationManager.Scope,
                                                          OpenIdConfigurationManager.RedirectUri, state, nonce);

            var requestSignInWindow = new RequestSignInWindow(onAuthorizeResponseDone, onWindowClosed) { Owner = owner };
            requestSignInWindow.SendRequest(startUrl, new Uri(OpenIdConfigurationManager.RedirectUri));
            requestSignInWindow.ShowDialog();
            requestSignInWindow.Close();

        }

        /// <summary>
        /// This method wraps the Thinktecture library leveraging the Code Flow.
        /// </summary>
        /// <param name="onAuthorizeResponseDone">Called after the web browser has sent the HTTP GET to the callback URI.  The message has been received at this point.</param>
        /// <param name="onWindowClosed">Called after the window has closed for any reason.</param>
        public void CreateCodeFlow(string nonce, string state, IntPtr owner, Func<AuthorizeResponse, Task> onAuthorizeResponseDone, Func<Task> onWindowClosed)
        {
            var client = new OAuth2Client(new Uri(OpenIdConfigurationManager.OpenIdAuthorizeEndpoint));
            string startUrl = client.CreateAuthorizeUrl(OpenIdConfigurationManager.ClientId, OpenIdConfigurationManager.ResponseType, OpenIdConfigurationManager.Scope,
                                                          OpenIdConfigurationManager.RedirectUri, state, nonce);

            var requestSignInWindow = new RequestSignInWindow(onAuthorizeResponseDone, onWindowClosed);
            var owningWindow = new System.Windows.Interop.WindowInteropHelper(requestSignInWindow) { Owner = owner };
            requestSignInWindow.SendRequest(startUrl, new Uri(OpenIdConfigurationManager.RedirectUri));
            requestSignInWindow.ShowDialog();
            requestSignInWindow.Close();

        }

        /// <summary>
        /// Performs validation of the information returned after signing in. This method requests an authorization_code,
        /// validates that the code was not an error (i.e. /error/error_description on the redirect.)
        /// validates that the state on the redirect matches the state used while performing the request,
        /// validates the token through the OpenId server's validation endpoint and
        /// validates that the nonce returned matches the nonce sent.
        /// </summary>
        public async Task<SignInValidationInfo> ValidateSignIn(string nonce, string state, AuthorizeResponse authorizeResponse)
        {
            var result = new SignInValidationInfo();

            // Could not get the code.
            if (!string.IsNullOrEmpty(authorizeResponse.Error))
            {
                result.Error = authorizeResponse.Error;
                return result;
            }

            // verify state
            if (!state.Equals(authorizeResponse.State, StringComparison.Ordinal))
            {
                result.Error = $"The state sent ({state}) and state returned ({authorizeResponse.State}) do not match!";
                return result;
            }

            var client = new OAuth2Client(new Uri(OpenIdConfigurationManager.TokenEndpoint), OpenIdConfigurationManager.ClientId,
                                           OpenIdConfigurationManager.ClientSecret);
            TokenResponse tokenResponse;

            try
            {
                tokenResponse = await client.RequestAuthorizationCodeAsync(authorizeResponse.Code, OpenIdConfigurationManager.RedirectUri);

            }
            catch (Exception ex)
            {
                result.Error = $"Could not get authorization code! {ex.Message}";
                return result;
            }

            if (string.IsNullOrEmpty(tokenResponse.IdentityToken))
            {

                result.Error = "An Identity Token was not returned!";
                return result;
            }

            string tokenValidationQuery = $"{OpenIdConfigurationManager.OpenIdTokenValidationEndpoint}?token={tokenResponse.IdentityToken}&client_id={OpenIdConfigurationManager.ClientId}";
            Dictionary<string, string> tokenValues;
            using (HttpClient httpClient = new HttpClient())
            {
                var validationResponse = await httpClient.GetAsync(tokenValidationQuery);
                if (!validationResponse.IsSuccessStatusCode)
                {
                    result.Error = $"Token validation endpoint returned HTTP code {validationResponse.StatusCode} - Reason {validationResponse.ReasonPhrase}.";
                    return result;
                }

                tokenValues = await validationResponse.Content.ReadAsAsync<Dictionary<string, string>>();
            }

            int refreshExpiresIn;
            int.TryParse(tokenValues["refresh_expires_in"], out refreshExpiresIn);

            ISet<Claim> claims = new HashSet<Claim>(new ClaimComparer());
            claims.UnionWith(tokenValues.ToFilteredClaims());

            // verify nonce
            Claim nonceClaim = claims.SingleOrDefault(c => c.Type == "nonce");
            if (nonceClaim == null || !nonce.Equals(nonceClaim.Value, StringComparison.Ordinal))
            {
                result.Error = $"The nonce sent ({nonce}) and nonce returned ({(nonceClaim != null ? nonceClaim.Value : "missing")}) do not match!";
                return result;
            }

            claims.Add(tokenResponse.ExpiresIn.CreateExpiresAtClaim());
            claims.Add(refreshExpiresIn.CreateRefreshExpiresAtClaim());
            claims.Add(new Claim("access_token", tokenResponse.AccessToken));
            if (!string.IsNullOrEmpty(tokenResponse.RefreshToken))
            {
                claims.Add(new Claim("refresh_token", tokenResponse.RefreshToken));
            }

            var userInfo = await tokenResponse.AccessToken.QueryUserInfoAsync();
            claims.UnionWith(userInfo.ToClaims());

            result.Claims = claims;
            return result;
        }

        public async Task<AccessTokenValidationInfo> ValidateAccessToken(IEnumerable<Claim> claims)
        {
            var info = new AccessTokenValidationInfo();
            info.Result = AccessTokenValidationResult.Valid;
            // Check if the access token is expired. If it is, get new one using refresh token.
            if (claims.IsAccessTokenExpired())
            {
                // Acquire a new one
                string refreshToken = claims.GetRefreshToken();
                if (!string.IsNullOrEmpty(refreshToken))
                {
                    if (!claims.IsRefreshTokenExpired())
                    {
                        var client = new OAuth2Client(new Uri(OpenIdConfigurationManager.TokenEndpoint),
                                                      OpenIdConfigurationManager.ClientId,
                                                      OpenIdConfigurationManager.ClientSecret);

                        var response = await client.RequestRefreshTokenAsync(refreshToken);
                        if (!string.IsNullOrEmpty(response.Error) && response.Error == "invalid_grant")
                        {
                            // The refresh token was revoked, for instance.

                            info.Result = AccessTokenValidationResult.Invalid;
                        }
                        else if (response.IsHttpError || response.IsError)
                        {
                            // Something went wrong
                            throw new PrideNexException("Something went wrong with your current sign in.  Please try signing out and signing back in.  If this problem persists, please contact Northwind Labs Support.");

                        }
                        else
                        {
                            var refreshedClaims = claims.ToList();

                            Claim accessTokenClaim = refreshedClaims.Single(c => c.Type == "access_token");
                            refreshedClaims.Remove(accessTokenClaim);
                            refreshedClaims.Add(new Claim("access_token", response.AccessToken));

                            if (!string.IsNullOrEmpty(response.RefreshToken))
                            {
                                Claim refreshTokenClaim = refreshedClaims.Single(c => c.Type == "refresh_token");
                                refreshedClaims.Remove(refreshTokenClaim);
                                refreshedClaims.Add(new Claim("refresh_token", response.RefreshToken));
                            }

                            Claim expiresAtClaim = refreshedClaims.Single(c => c.Type == "expires_at");
                            refreshedClaims.Remove(expiresAtClaim);
                            refreshedClaims.Add(response.ExpiresIn.CreateExpiresAtClaim());

                            info.Result = AccessTokenValidationResult.Refreshed;
                            info.RefreshedClaims = refreshedClaims;

                        }

                    }
                    else
                    {
                        // Refresh token expired.
                        info.Result = AccessTokenValidationResult.Invalid;
                    }

                }
                else
                {
                    // Access token's expired, and we don't have a refresh token.
                    info.Result = AccessTokenValidationResult.Invalid;
                }
            }

            return info;
        }
    }
}
