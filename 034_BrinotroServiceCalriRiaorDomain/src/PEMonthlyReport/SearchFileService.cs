/*
 * Gives the shared file search behaviour of SearchFileServiceBase the PE monthly report settings,
 * with the unit of work and logger from dependency injection.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(
        IUnitOfWork unitOfWork,
        ILogger<SearchFileService> logger,
        IOptions<PEMonthlyReportConfigurations> configurations)
    : base(unitOfWork, logger, configurations.Value)
    {
    }
}
