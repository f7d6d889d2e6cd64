/*
 * Empty subclass that gives combined daily report settings their own options type.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.CombinedDailyReport
{
    public class CombinedDailyReportConfigurations : ReportConfigurationsBase
    {
    }
}
