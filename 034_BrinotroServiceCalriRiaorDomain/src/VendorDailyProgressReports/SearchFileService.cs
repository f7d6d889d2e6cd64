/*
 * Feeds vendor daily progress report settings into SearchFileServiceBase, which receives them
 * together with the unit of work and logger.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports;

using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<VendorDailyProgressReportConfigurations> configurations)
        : base(unitOfWork, logger, configurations.Value)
    {
    }
}
