/*
 * File search service for the FPSO Helang daily report. It adds no logic of its own and passes the
 * unit of work, the logger and the resolved FPSOHelangDailyReportConfigurations value to
 * SearchFileServiceBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport
{
    public class SearchFileService : SearchFileServiceBase
    {
        public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<FPSOHelangDailyReportConfigurations> configurations) : base(unitOfWork, logger, configurations.Value)
        {
        }
    }
}
