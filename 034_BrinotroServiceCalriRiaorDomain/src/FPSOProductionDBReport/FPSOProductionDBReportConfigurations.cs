/*
 * Adds no members of its own, so every setting comes from ReportConfigurationsBase under a type
 * specific to this report.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOProductionDBReport;

public class FPSOProductionDBReportConfigurations : ReportConfigurationsBase
{
}
