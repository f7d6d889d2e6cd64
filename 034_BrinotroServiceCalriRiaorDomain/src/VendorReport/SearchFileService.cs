/*
 * Feeds vendor report settings into SearchFileServiceBase; the constructor unwraps the options
 * value and passes it along with the unit of work and logger.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorReport;

using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;

using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(IUnitOfWork unitOfWork, ILogger<SearchFileService> logger, IOptions<VendorReportConfigurations> configurations)
        : base(unitOfWork, logger, configurations.Value)
    {
    }
}
