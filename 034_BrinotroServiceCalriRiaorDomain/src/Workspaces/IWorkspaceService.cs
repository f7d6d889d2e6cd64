/*
 * Declares uploading a file into a workspace named by a string, returning a WorkspaceFile.
 */
using Brinotro.Service.CalriRiaor.Domain.WorkspaceAPI;
using System.Threading;
using System.Threading.Tasks;

namespace Brinotro.Service.CalriRiaor.Domain.Workspaces
{
    public interface IWorkspaceService
    {
        Task<WorkspaceFile> UploadAsync(string workspace, FileParameter file, CancellationToken cancellationToken = default);
    }
}
