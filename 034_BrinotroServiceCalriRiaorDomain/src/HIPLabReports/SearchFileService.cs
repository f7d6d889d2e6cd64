/*
 * File search for HIP lab reports with no logic of its own. The constructor unwraps the
 * HIPLabReportConfigurations options and passes them to SearchFileServiceBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.HIPLabReports;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<HIPLabReportConfigurations> configurations) : base(unitOfWork, logger, configurations.Value)
    {
    }

}
