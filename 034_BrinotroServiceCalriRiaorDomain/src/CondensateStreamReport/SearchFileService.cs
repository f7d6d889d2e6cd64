/*
 * Ties the shared file search base to condensate stream report settings. The constructor reads the
 * injected options Value once and passes it, with the unit of work and logger, to the base.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.CondensateStreamReport
{
    public class SearchFileService : SearchFileServiceBase
    {
        public SearchFileService(IUnitOfWork unitOfWork,
            ILogger<SearchFileService> logger,
            IOptions<CondensateStreamReportConfigurations> condensateStreamReportConfigurations
            ) : base(unitOfWork, logger, condensateStreamReportConfigurations.Value)
        {
        }
    }
}
