/*
 * Ties the shared file search base to the combined daily report settings by reading the injected
 * options Value at construction and handing it to the base constructor.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.CombinedDailyReport
{
    public class SearchFileService : SearchFileServiceBase
    {
        public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<CombinedDailyReportConfigurations> configurations) : base(unitOfWork, logger, configurations.Value)
        {
        }
    }
}
