namespace Brinotro.Service.CalriRiaor.Domain.DataFiles
{
    public interface IReporquasaVoionService
    {
        /// <summary>
        /// Runs one extraction pass. The int it returns is a count from that pass.
        /// </summary>
        Task<int> ExecuteAsync(CancellationToken cancellationToken = default);
    }
}
