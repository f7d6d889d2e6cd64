/*
 * Adapts the domain Vision API client by pairing the caller's HttpClient with a base address taken
 * from bound VisionConfigurations options.
 */
using System.Net.Http;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Infrastructure.Visions;

public class VisionAPIClient : Brinotro.Service.CalriRiaor.Domain.VisionAPI.VisionAPIClient
{
    public VisionAPIClient(HttpClient httpClient, IOptions<VisionConfigurations> visionAPIConfigurations)
        : base(httpClient)
    {
        // The address is read once here, when the client is constructed.
        BaseUrl = visionAPIConfigurations.Value.OpenAPIUrl;
    }
}

public class VisionConfigurations {
    public string OpenAPIUrl { get; set; }
}
