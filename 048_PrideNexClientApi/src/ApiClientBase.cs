using System;
using System.Net;
using System.Net.Http;
using System.Collections.Generic;
using System.Threading.Tasks;

using PrideNex.Models;
using PrideNex.Extensions;

namespace PrideNex.ClientApi
{
    /// <summary>
    /// PrinoRix Account API base class.
    /// </summary>
    public abstract class ApiClientBase : IApiClient
    {
        /// <summary>
        /// URI for the base SA server.
        /// </summary>
        protected string BaseServerUri { get; }

        /// <summary>
        /// Access token.
        /// </summary>
        protected string AccessToken { get; }

        /// <summary>
        /// Base endpoint of the API, e.g. account for SA.
        /// </summary>
        protected string BaseEndpoint { get; }

        /// <summary>
        /// Request timeout, 1 minute if not set.
        /// </summary>
        public TimeSpan Timeout { get; set; }

        /// <summary>
        /// Wether or not to create friendly error messages in responses (True) or return raw web request responses (False).
        /// </summary>
        protected bool MakeFriendlyErrors { get; }

        /// <summary>
        /// Create a new ApiClient.
        /// </summary>
        /// <param name="baseServerUri">URI for the base SA server.</param>
        /// <param name="accessToken">Access token.</param>
        /// <param name="baseEndpoint">Base endpoint of the API, e.g. Account for SA.</param>
        /// <param name="makeFriendlyErrors">Wether or not to create friendly error messages in responses (True) or return raw web request responses (False).</param>
        public ApiClientBase(string baseServerUri, string accessToken, string baseEndpoint, bool makeFriendlyErrors)
        {
            if (string.IsNullOrEmpty(baseServerUri)) throw new ArgumentNullException("baseServerUri", "ApiClients cannot be initialized without a valid base server Uri.");
            if (string.IsNullOrEmpty(accessToken)) throw new ArgumentNullException("accessToken", "ApiClients cannot be initialized without a valid access token.");
            if (string.IsNullOrEmpty(baseEndpoint)) throw new ArgumentNullException("baseEndpoint", "ApiClients cannot be initialized without a valid base endpoint.");
            
            // trim end slash off base url in case one is passed in
            BaseServerUri = baseServerUri.TrimEnd('/');

            AccessToken = accessToken;
            BaseEndpoint = baseEndpoint;
            // Applies to every request unless a caller changes Timeout after construction.
            Timeout = TimeSpan.FromMinutes(1);
            MakeFriendlyErrors = makeFriendlyErrors;
        }

        /// <summary>
        /// GETs a web request asynchronously.
        /// </summary>
        /// <typeparam name="TResult">Type of result model.</typeparam>
        /// <param name="endpoint">Endpoint.</param>
        /// <param name="queryDictionary">Optional query dictionary.</param>
        /// <returns>Result of GET specified by TResult.</returns>
        protected async Task<TResult> GetWebRequestAsync<TResult>(string endpoint, IDictionary<string, string> queryDictionary = null)
        {
            // Each call builds and disposes its own client and handler. Timeout is read when the
            // request starts, so changing it affects only later requests.
            using (var client = CreateHttpClient(AccessToken))
            {
                // The query is appended to the relative endpoint before it is resolved against the
                // base address. Null adds nothing.
                if (queryDictionary != null) endpoint += queryDictionary.ToQueryString();

                var response = await HandleResponse(() => client.GetAsync(endpoint)).ConfigureAwait(false);
                // Only reached for a success status, since both response handlers throw otherwise.
                return await response.Content.ReadAsAsync<TResult>().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// GETs a web request.
        /// </summary>
        /// <typeparam name="TResult">Type of result model.</typeparam>
        /// <param name="endpoint">Endpoint.</param>
        /// <param name="queryDictionary">Optional query dictionary.</param>
        /// <returns>Result of GET specified by TResult.</returns>
        protected TResult GetWebRequest<TResult>(string endpoint, IDictionary<string, string> queryDictionary = null)
        {
            using (var client = CreateHttpClient(AccessToken))
            {
                if (queryDictionary != null) endpoint += queryDictionary.ToQueryString();

                // GetResult rethrows the original exception rather than wrapping it in an
                // AggregateException.
                var response = HandleResponse(() => client.GetAsync(endpoint)).GetAwaiter().GetResult();
                return response.Content.ReadAsAsync<TResult>().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// POSTs a web request asynchronously.
        /// </summary>
        /// <typeparam name="TModel">Type of model being posted.</typeparam>
        /// <typeparam name="TResult">Type of web request result.</typeparam>
        /// <param name="endpoint">Endpoint.</param>
        /// <param name="model">Model to post.</param>
        /// <param name="queryDictionary">Optional query dictionary.</param>
        /// <returns>Result of POST specified by TResult.</returns>
        protected async Task<TResult> PostWebRequestAsync<TModel, TResult>(string endpoint, TModel model, IDictionary<string, string> queryDictionary = null)
        {
            using (var client = CreateHttpClient(AccessToken))
            {
                if (queryDictionary != null) endpoint += queryDictionary.ToQueryString();

                var response = await HandleResponse(() => client.PostAsJsonAsync(endpoint, model)).ConfigureAwait(false);
                return await response.Content.ReadAsAsync<TResult>().ConfigureAwait(false);
            }
        }

        /// <summary>
        /// POSTs a web request.
        /// </summary>
        /// <typeparam name="TModel">Type of model being posted.</typeparam>
        /// <typeparam name="TResult">Type of web request result.</typeparam>
        /// <param name="endpoint">Endpoint.</param>
        /// <param name="model">Model to post.</param>
        /// <param name="queryDictionary">Optional query dictionary.</param>
        /// <returns>Result of POST specified by TResult.</returns>
        protected TResult PostWebRequest<TModel, TResult>(string endpoint, TModel model, IDictionary<string, string> queryDictionary = null)
        {
            using (var client = CreateHttpClient(AccessToken))
            {
                if (queryDictionary != null) endpoint += queryDictionary.ToQueryString();

                var response = HandleResponse(() => client.PostAsJsonAsync(endpoint, model)).GetAwaiter().GetResult();
                return response.Content.ReadAsAsync<TResult>().GetAwaiter().GetResult();
            }
        }

        /// <summary>
        /// POSTs a web request asynchronously.
        /// </summary>
        /// <typeparam name="TModel">Type of model being posted.</typeparam>
        /// <param name="endpoint">Endpoint.</param>
        /// <param name="model">Model to post.</param>
        /// <param name="queryDictionary">Optional query dictionary.</param>
        protected async Task PostWebRequestAsync<TModel>(string endpoint, TModel model, IDictionary<string, string> queryDictionary = null)
        {
            using (var client = CreateHttpClient(AccessToken))
            {
                if (queryDictionary != null) endpoint += queryDictionary.ToQueryString();

                // The response body is never read; only the status check in HandleResponse matters
                // here.
                var response = await HandleResponse(() => client.PostAsJsonAsync(endpoint, model)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// POSTs a web request.
        /// </summary>
        /// <typeparam name="TModel">Type of model being posted.</typeparam>
        /// <param name="endpoint">Endpoint.</param>
        /// <param name="model">Model to post.</param>
        /// <param name="queryDictionary">Optional query dictionary.</param>
        protected void PostWebRequest<TModel>(string endpoint, TModel model, IDictionary<string, string> queryDictionary = null)
        {
            using (var client = CreateHttpClient(AccessToken))
            {
                if (queryDictionary != null) endpoint += queryDictionary.ToQueryString();

                var response = HandleResponse(() => client.PostAsJsonAsync(endpoint, model)).GetAwaiter().GetResult();
            }
        }
        
        /// <summary>
        /// PUTs a web request asynchronously.
        /// </summary>
        /// <typeparam name="TModel">Type of model being posted.</typeparam>
        /// <param name="endpoint">Endpoint.</param>
        /// <param name="model">Model to post.</param>
        /// <param name="queryDictionary">Optional query dictionary.</param>
        protected async Task PutWebRequestAsync<TModel>(string endpoint, TModel model, IDictionary<string, string> queryDictionary = null)
        {
            using (var client = CreateHttpClient(AccessToken))
            {
                if (queryDictionary != null) endpoint += queryDictionary.ToQueryString();

                var response = await HandleResponse(() => client.PutAsJsonAsync(endpoint, model)).ConfigureAwait(false);
            }
        }

        /// <summary>
        /// PUTs a web request.
        /// </summary>
        /// <typeparam name="TModel">Type of model being posted.</typeparam>
        /// <param name="endpoint">Endpoint.</param>
        /// <param name="model">Model to post.</param>
        /// <param name="queryDictionary">Optional query dictionary.</param>
        protected void PutWebRequest<TModel>(string endpoint, TModel model, IDictionary<string, string> queryDictionary = null)
        {
            using (var client = CreateHttpClient(AccessToken))
            {
                if (queryDictionary != null) endpoint += queryDictionary.ToQueryString();

                var response = HandleResponse(() => client.PutAsJsonAsync(endpoint, model)).GetAwaiter().GetResult();
            }
        }

        private HttpClient CreateHttpClient(string accessToken)
        {
            // Requests go through the machine's system proxy settings.
            var handler = new HttpClientHandler { Proxy = WebRequest.GetSystemWebProxy() };
            var httpClient = new HttpClient(handler);

            httpClient.Timeout = Timeout;
            httpClient.BaseAddress = new Uri(string.Format("{0}/{1}/", BaseServerUri, BaseEndpoint));
            // AccessToken is fixed at construction, so an instance sends the same bearer token for
            // its whole life. A different token needs a new instance.
            httpClient.SetBearerToken(accessToken);

            return httpClient;
        }

        /// <summary>
        /// Returns the handler's task without awaiting it. Exceptions surface when the caller
        /// awaits or blocks on the result.
        /// </summary>
        private Task<HttpResponseMessage> HandleResponse(Func<Task<HttpResponseMessage>> makeRequest)
        {
            if (MakeFriendlyErrors)
            {
                return HandleFriendlyResponse(makeRequest);
            }

            return HandleNormalResponse(makeRequest);
        }

        private async Task<HttpResponseMessage> HandleFriendlyResponse(Func<Task<HttpResponseMessage>> makeRequest)
        {
            try
            {
                var response = await makeRequest().ConfigureAwait(false);

                if (!response.IsSuccessStatusCode)
                {
                    string message = null;
                    // The error body is read before a message is chosen. The ?. covers a body that
                    // deserialises to null or cannot be read as an error model.
                    ErrorMessageModel errorModel = null;
                    try
                    {
                        errorModel = await response.Content.ReadAsAsync<ErrorMessageModel>().ConfigureAwait(false);
                    }
                    catch (Exception)
                    {
                    }
                    var additionalErrorDetails = errorModel?.Message;

                    // These statuses are reported as the server being unreachable, and the
                    // server's own message is dropped.
                    if (response.StatusCode == HttpStatusCode.NotFound ||
                        response.StatusCode == HttpStatusCode.BadGateway ||
                        response.StatusCode == HttpStatusCode.GatewayTimeout)
                    {
                        message = string.Format(
                            "The PrinoRix Account server could not be reached.  Please make sure your computer can communicate with {0}.", BaseServerUri);
                    }
                    else if (response.StatusCode == HttpStatusCode.BadRequest ||
                            response.StatusCode == HttpStatusCode.InternalServerError)
                    {
                        message = "There may be something wrong with your PrinoRix Account.  Try signing out and sign in again.  If this issue persists, please contact PrinoRix Support.";
                    }

                    // Any other failure status, for example 401 or 403, gets the generic text with
                    // the server's message after a blank line. With no message, the details
                    // section ends empty.
                    if (message == null)
                    {
                        message = string.Format(
                            "There was an error while communicating with the PrinoRix Account server.  If this issue persists, please contact PrinoRix Support.{0}{1}Additional details:{2}{3}{4}",
                            Environment.NewLine, Environment.NewLine, Environment.NewLine, Environment.NewLine, additionalErrorDetails);
                    }

                    throw new PrideNexException(message);
                }

                return response;
            }
            catch (OperationCanceledException)
            {
                throw new PrideNexException(string.Format(
                    "The PrinoRix Account server took too long to respond.  Please make sure your computer can communicate with {0}.", BaseServerUri));
            }
        }

        private async Task<HttpResponseMessage> HandleNormalResponse(Func<Task<HttpResponseMessage>> makeRequest)
        {
            HttpResponseMessage response = null;
            try
            {
                response = await makeRequest().ConfigureAwait(false);
                // Throws HttpRequestException for any status outside 2xx, so the failure is
                // wrapped below together with the URI.
                response.EnsureSuccessStatusCode();

                return response;
            }
            catch (Exception e)
            {
                // response is still null when makeRequest itself threw, for example on a timeout
                // or a failed connection. That is why the message falls back to "URI lost".
                throw new PrideNexException(string.Format("API call {0} failed. See inner exception.", response?.RequestMessage.RequestUri.ToString() ?? "URI lost"), e);
            }
        }
    }
}
