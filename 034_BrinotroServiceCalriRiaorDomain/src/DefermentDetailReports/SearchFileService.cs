/*
 * The deferment detail report's file search, which adds no logic of its own. It supplies its own
 * logger category, unwraps the bound DefermentDetailReportConfigurations options and hands them,
 * with the unit of work, to SearchFileServiceBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DefermentDetailReports
{
    public class SearchFileService : SearchFileServiceBase
    {
        public SearchFileService(IUnitOfWork unitOfWork,
            ILogger<SearchFileService> logger,
            IOptions<DefermentDetailReportConfigurations> configurations) :
            base(unitOfWork, logger, configurations.Value)
        {
        }
    }
}
