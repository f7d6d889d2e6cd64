/*
 * Implements IWorkspaceService as a thin pass-through: UploadAsync hands the workspace string,
 * file and cancellation token unchanged to the injected API client and returns that client's task.
 */
using Brinotro.Service.CalriRiaor.Domain.WorkspaceAPI;

namespace Brinotro.Service.CalriRiaor.Domain.Workspaces;

public class WorkspaceService : IWorkspaceService
{
    private readonly IWorkspaceAPIClient workspaceAPIClient;

    public WorkspaceService(IWorkspaceAPIClient workspaceAPIClient)
    {
        this.workspaceAPIClient = workspaceAPIClient;
    }

    public Task<WorkspaceFile> UploadAsync(string workspace, FileParameter file, CancellationToken cancellationToken = default)
    {
        return workspaceAPIClient.WorkspaceFile_UploadAsync(workspace, file, cancellationToken);
    }
}
