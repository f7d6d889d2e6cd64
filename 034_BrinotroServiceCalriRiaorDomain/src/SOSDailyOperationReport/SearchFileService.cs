/*
 * Supplies the base search service with this report's configuration by unwrapping the injected
 * options once at construction. The unit of work and logger pass through to the base unchanged.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class SearchFileService : SearchFileServiceBase
    {
        public SearchFileService(IUnitOfWork unitOfWork,
                                   ILogger<SearchFileService> logger,
                                   IOptions<SOSDailyOperationReportConfigurations> configurations
                                  ) : base(unitOfWork, logger, configurations.Value)
        {
        }
    }
}
