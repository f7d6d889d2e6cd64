/*
 * Adds no members of its own, so every setting comes from ReportConfigurationsBase under a type
 * specific to this report.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport;

public class FPSOLabDailyReportConfigurations : ReportConfigurationsBase
{
}
