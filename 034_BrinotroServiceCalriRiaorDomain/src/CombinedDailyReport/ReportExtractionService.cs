using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Brinotro.Service.CalriRiaor.Domain.Workspaces;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.CombinedDailyReport
{
    /// <summary>
    /// Registered like the other readers, but reads nothing from the file.
    /// </summary>
    public class ReportExtractionService : ReportExtractionServiceBase
    {
        private readonly CombinedDailyReportConfigurations _combinedDailyReportConfigurations;
        public ReportExtractionService(
            ILogger<ReportExtractionService> logger,
            IOptions<ProcessDataFileBackgroundServiceConfigurations> processDataFileBackgroundServiceConfigurations,
            IUnitOfWork unitOfWork,
            IOptions<CombinedDailyReportConfigurations> CombinedDailyReportConfigurations,
            IWorkspaceService workspaceService
            ) : base(logger, processDataFileBackgroundServiceConfigurations, unitOfWork, CombinedDailyReportConfigurations.Value, workspaceService)
        {
            _combinedDailyReportConfigurations = CombinedDailyReportConfigurations.Value;
        }
        /// <summary>
        /// Returns an empty string rather than null. Callers that treat null as success will see
        /// this as a non-null result.
        /// </summary>
        protected override Task<string> ReadAsync(Stream stream, string filePath, CancellationToken cancellationToken)
        {
            return Task.FromResult(string.Empty);
        }
    }
}
