/*
 * Adapts the domain Workspace API client by pairing the caller's HttpClient with a base address
 * taken from bound WorkspaceAPIConfigurations options.
 */
using System.Net.Http;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Infrastructure.Workspaces;

public class WorkspaceAPIClient : Brinotro.Service.CalriRiaor.Domain.WorkspaceAPI.WorkspaceAPIClient
{
    public WorkspaceAPIClient(HttpClient httpClient, IOptions<WorkspaceAPIConfigurations> workspaceAPIConfigurations)
        : base(httpClient)
    {
        // The address is read once at construction, so each client keeps the URL it started with.
        BaseUrl = workspaceAPIConfigurations.Value.OpenAPIUrl;
    }
}

public class WorkspaceAPIConfigurations {
    public string OpenAPIUrl { get; set; }
}
