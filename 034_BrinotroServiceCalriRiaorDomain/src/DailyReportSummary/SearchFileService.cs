/*
 * Search service for the daily report summary. It has the same simple name as the one in the
 * operational summary namespace and only passes its IOptions value, unit of work and logger to
 * SearchFileServiceBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DailyReportSummary
{
    public class SearchFileService : SearchFileServiceBase
    {
        public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<DailyReportSummaryReportConfigurations> configurations) : base(unitOfWork, logger, configurations.Value) { }
    }
}
