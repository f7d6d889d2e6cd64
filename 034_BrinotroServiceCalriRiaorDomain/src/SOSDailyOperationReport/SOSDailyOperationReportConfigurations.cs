/*
 * Adds no members to ReportConfigurationsBase and serves as this report's options type.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class SOSDailyOperationReportConfigurations : ReportConfigurationsBase
    {
    }
}
