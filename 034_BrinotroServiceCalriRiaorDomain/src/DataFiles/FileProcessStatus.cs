/*
 * Enumerates the processing states a data file can hold; Pending is 0.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public enum FileProcessStatus
    {
        Pending,
        Processing,
        Failed,
        Completed,
        Skipped
    }
}
