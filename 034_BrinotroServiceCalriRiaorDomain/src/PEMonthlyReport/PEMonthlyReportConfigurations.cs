/*
 * Adds nothing to ReportConfigurationsBase and gives PE reports their own type.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;

public class PEMonthlyReportConfigurations : ReportConfigurationsBase
{

}
