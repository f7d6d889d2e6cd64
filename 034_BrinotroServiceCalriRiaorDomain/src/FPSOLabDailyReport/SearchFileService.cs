/*
 * File search for lab reports with no logic of its own. The constructor unwraps the injected
 * options and passes them to SearchFileServiceBase together with the unit of work and the logger.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<FPSOLabDailyReportConfigurations> SOSDailyOperationReportConfigurations) : base(unitOfWork, logger, SOSDailyOperationReportConfigurations.Value)
    {
    }

}
