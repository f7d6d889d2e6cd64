/*
 * A nested subfolder entry held in a folder's Folders collection, stored inside the parent's jsonb
 * column.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DataFolders
{
    public class Folder : FolderBase
    {
    }
}
