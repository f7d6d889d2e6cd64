// Brinotro.Core.Domain: identity forwarding and the service pipeline of the program's own framework, written from their callers.
using Microsoft.AspNetCore.Http;

namespace Brinotro.Core.Domain.Identities
{
    /// <summary>Passes the caller's Authorization header on to the outgoing API request.</summary>
    public class UserIdentityHttpHandler : DelegatingHandler
    {
        private readonly IHttpContextAccessor _httpContextAccessor;

        public UserIdentityHttpHandler(IHttpContextAccessor httpContextAccessor)
        {
            _httpContextAccessor = httpContextAccessor;
        }

        protected override Task<HttpResponseMessage> SendAsync(HttpRequestMessage request, CancellationToken cancellationToken)
        {
            var authorization = _httpContextAccessor.HttpContext?.Request.Headers.Authorization.ToString();
            if (!string.IsNullOrEmpty(authorization))
            {
                request.Headers.TryAddWithoutValidation("Authorization", authorization);
            }
            return base.SendAsync(request, cancellationToken);
        }
    }
}

namespace Brinotro.Core.Domain.ServicePipelines
{
    public class ServiceRequest
    {
        public string Method { get; set; } = "GET";

        public string Path { get; set; } = "/";

        public string? Body { get; set; }
    }

    public class ServiceResponse
    {
        public int StatusCode { get; set; }

        public string? Body { get; set; }
    }

    /// <summary>Runs a request through the service's own HTTP pipeline, in process.</summary>
    public interface IServicePipeline
    {
        Task<ServiceResponse> SendAsync(ServiceRequest request, CancellationToken cancellationToken = default);
    }
}
