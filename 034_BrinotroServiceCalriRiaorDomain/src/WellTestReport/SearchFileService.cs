/*
 * Lets dependency injection build the search service: it unwraps IOptions and passes the bound
 * WellTestReportConfigurations value to SearchFileServiceBase, which holds all behaviour.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger,
        IOptions<WellTestReportConfigurations> configurations)
        : base(unitOfWork, logger, configurations.Value)
    {
    }
}
