/*
 * Empty subclass of ReportConfigurationsBase; the SearchFileService in this namespace receives it
 * through IOptions and passes its Value to the base.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class DailyOperationalSummaryReportConfigurations : ReportConfigurationsBase
    {

    }
}
