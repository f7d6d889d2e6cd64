namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public interface IReportExtractionService
    {
        /// <summary>
        /// Runs one extraction pass. The int it returns is a count from that pass.
        /// </summary>
        Task<int> ExecuteAsync(CancellationToken cancellationToken = default);
    }
}
