/*
 * Search service for daily operational summary report files. The constructor only unwraps the
 * injected IOptions and hands the unit of work, the logger and the settings to
 * SearchFileServiceBase; this class adds no other members.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class SearchFileService : SearchFileServiceBase
    {
        public SearchFileService(
            IUnitOfWork unitOfWork,
            ILogger<SearchFileService> logger,
            IOptions<DailyOperationalSummaryReportConfigurations> configurations) : 
            base(unitOfWork, logger, configurations.Value)
        {
        }
    }
}
