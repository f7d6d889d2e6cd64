/*
 * Contract for one async operation that takes a stopping token for cancellation.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public interface ISearchFileService
    {
        Task ExecuteAsync(CancellationToken stoppingToken);
    }
}
