/*
 * Contract that sets a stored data file back to pending by its id.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public interface IDataFileService
    {
        Task<DataFile> ResetToPendingAsync(long id);
    }
}
