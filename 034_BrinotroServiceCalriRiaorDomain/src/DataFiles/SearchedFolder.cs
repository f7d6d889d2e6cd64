/*
 * A folder found during a search, reusing the folder shape defined by FolderBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFolders;

namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public class SearchedFolder : FolderBase
    {
    }
}
