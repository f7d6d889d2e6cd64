/*
 * File search for production database reports with no logic of its own. The constructor passes the
 * unit of work, the logger and the unwrapped options value to SearchFileServiceBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOProductionDBReport;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<FPSOProductionDBReportConfigurations> configurations) : base(unitOfWork, logger, configurations.Value)
    {
    }

}
