/*
 * Adds no settings to the base, but gives the service below its own options type.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.ProcessDailyReport;

public class ProcessDailyReportConfigurations : ReportConfigurationsBase
{
}
