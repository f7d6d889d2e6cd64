/*
 * Has the same shape as the chromatography search service but lives in its own namespace. It takes
 * DailyGasMeteringReportConfigurations, so the shared base receives the metering-report settings.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.UnitOfWorks;
using Microsoft.Extensions.Logging;
using Microsoft.Extensions.Options;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport;

public class SearchFileService : SearchFileServiceBase
{
    public SearchFileService(
        IUnitOfWork unitOfWork,
        ILogger<SearchFileService> logger,
        IOptions<DailyGasMeteringReportConfigurations> configurations)
        : base(unitOfWork, logger, configurations.Value)
    {
    }
}
