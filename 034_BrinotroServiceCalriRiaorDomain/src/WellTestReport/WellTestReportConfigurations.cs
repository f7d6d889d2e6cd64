/*
 * Adds nothing to ReportConfigurationsBase but gives well test settings a distinct type for
 * IOptions.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

public class WellTestReportConfigurations : ReportConfigurationsBase
{
}
