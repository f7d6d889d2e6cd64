using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Http;
using System.Net.Sockets;
using System.Security.Claims;
using System.Threading.Tasks;
using PrideNex.ClientApi;
using PrideNex.Configuration;
using PrideNex.Desktop;
using PrideNex.Desktop.ClientApi;
using PrideNex.Desktop.DataPersistence;
using PrideNex.Desktop.Models;
using Thinktecture.IdentityModel.Client;
using Xunit;

namespace PrideNex.Tests
{
    // One class: the configuration is process-wide and points at one sign-in stand-in.
    public class PrideNexTests : IDisposable
    {
        private readonly PrideNexServer.PrideNexServer server = new PrideNexServer.PrideNexServer();
        private readonly string authority;

        public PrideNexTests()
        {
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            authority = "http://127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            server.Start(authority + "/");
            OpenIdConfigurationManager.Authority = authority;
            OpenIdConfigurationManager.LicenseApiBaseUri = authority + "/licensing";
            OpenIdConfigurationManager.ClientId = "desktop";
            OpenIdConfigurationManager.ClientSecret = "secret";
            OpenIdConfigurationManager.RedirectUri = "http://localhost/callback";
        }

        public void Dispose()
        {
            server.Stop();
        }

        [Fact]
        public void ClientTokenIsFetchedOnceAndReusedForTheSameScope()
        {
            var first = ClientAccessTokenSingleton.Instance.Token("licensing");
            var again = ClientAccessTokenSingleton.Instance.Token("licensing");
            Assert.Same(first, again);
            Assert.Equal(1, server.TokensIssued);
            Assert.NotEqual(first.AccessToken, ClientAccessTokenSingleton.Instance.Token("other").AccessToken);
        }

        [Fact]
        public void LicencesAreAskedWithTheTokenAndNoneIsGranted_AndA404BecomesTheFriendlyError()
        {
            string token = ClientAccessTokenSingleton.Instance.Token("licensing2").AccessToken;
            Assert.Empty(new LicenseApiClient(token).GetLicenses("contact-1").Licenses);

            OpenIdConfigurationManager.LicenseApiBaseUri = authority + "/nothing";
            var error = Assert.Throws<PrideNexException>(() => new LicenseApiClient(token).GetLicenses("contact-1"));
            Assert.Contains("could not be reached", error.Message);
            var raw = Assert.Throws<PrideNexException>(() => new LicenseApiClient(token, false).GetLicenses("contact-1"));
            Assert.IsType<HttpRequestException>(raw.InnerException);
        }

        [Fact]
        public async Task SignInExchangesTheCodeAndChecksStateAndNonce()
        {
            string nonce = NonceGenerator.Generate(), state = NonceGenerator.Generate();
            var desktop = new OICDesktopClient();

            var answer = new AuthorizeResponse(await Authorize(nonce, state));
            var result = await desktop.ValidateSignIn(nonce, state, answer);
            Assert.Null(result.Error);
            Assert.Contains(result.Claims, c => c.Type == "access_token");
            Assert.Contains(result.Claims, c => c.Type == "sub" && c.Value == "user-desktop");

            var wrongState = await desktop.ValidateSignIn(nonce, "other", new AuthorizeResponse(await Authorize(nonce, state)));
            Assert.Contains("do not match", wrongState.Error);
            var wrongNonce = await desktop.ValidateSignIn("other", state, new AuthorizeResponse(await Authorize(nonce, state)));
            Assert.Contains("The nonce sent (other)", wrongNonce.Error);
        }

        [Fact]
        public async Task AnExpiredAccessTokenIsRefreshed_AndARevokedRefreshTokenIsInvalid()
        {
            string nonce = NonceGenerator.Generate(), state = NonceGenerator.Generate();
            var desktop = new OICDesktopClient();
            var claims = (await desktop.ValidateSignIn(nonce, state, new AuthorizeResponse(await Authorize(nonce, state)))).Claims.ToList();
            Assert.Equal(AccessTokenValidationResult.Valid, (await desktop.ValidateAccessToken(claims)).Result);

            claims.RemoveAll(c => c.Type == "expires_at");
            claims.Add(new Claim("expires_at", DateTime.UtcNow.AddMinutes(-1).ToString("o")));
            var refreshed = await desktop.ValidateAccessToken(claims);
            Assert.Equal(AccessTokenValidationResult.Refreshed, refreshed.Result);
            Assert.NotEqual(claims.Single(c => c.Type == "access_token").Value, refreshed.RefreshedClaims.Single(c => c.Type == "access_token").Value);

            // The old refresh token was used up by the refresh.
            Assert.Equal(AccessTokenValidationResult.Invalid, (await desktop.ValidateAccessToken(claims)).Result);
        }

        [Fact]
        public void EncryptedJsonIsStoredReadBackAndDeleted()
        {
            var store = new PersistEncryptedJson(new DpApiDataProtector(), "Tests" + Guid.NewGuid().ToString("N"));
            store.Store("token", new ClaimData { Type = "refresh_token", Value = "abc" });
            Assert.True(store.Exists("token"));
            Assert.DoesNotContain("abc", File.ReadAllText(Path.Combine(store.BasePath, "token")));
            Assert.Equal("abc", store.Retrieve<ClaimData>("token").Value);
            store.Delete("token");
            Assert.False(store.Exists("token"));
            Assert.Null(store.Retrieve<ClaimData>("token"));
        }

        [Fact]
        public void ALicenceWithAWrongSignatureDoesNotVerify()
        {
            var license = new License
            {
                User = "someone", Serial = "1", ProductID = "P1", Product = "Product",
                PublicKey = Convert.ToBase64String(System.Text.Encoding.UTF8.GetBytes(new System.Security.Cryptography.RSACryptoServiceProvider(1024).ToXmlString(false))),
                ProductSignature = Convert.ToBase64String(new byte[128]),
                SawtoothSignature = Convert.ToBase64String(new byte[512])
            };
            var result = license.Verify();
            Assert.False(result.IsValid);
            Assert.False(result.IsError);
        }

        public class ClaimData
        {
            public string Type { get; set; }
            public string Value { get; set; }
        }

        // Does the browser's part of the code flow: asks the authorize URL and returns where it is sent back.
        private async Task<string> Authorize(string nonce, string state)
        {
            string url = new OAuth2Client(new Uri(OpenIdConfigurationManager.OpenIdAuthorizeEndpoint)).CreateAuthorizeUrl(
                OpenIdConfigurationManager.ClientId, "code", "openid", OpenIdConfigurationManager.RedirectUri, state, nonce);
            using (var client = new HttpClient(new HttpClientHandler { AllowAutoRedirect = false }))
                return (await client.GetAsync(url)).Headers.Location.AbsoluteUri;
        }
    }
}
