/*
 * Ties the shared file search base to the QAQC daily production report options. It hands the unit
 * of work, logger and the options' Value to the base constructor.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.QAQCDailyProductionReport;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<QAQCDailyProductionReportConfigurations> configurations) : base(unitOfWork, logger, configurations.Value)
    {
    }
}
