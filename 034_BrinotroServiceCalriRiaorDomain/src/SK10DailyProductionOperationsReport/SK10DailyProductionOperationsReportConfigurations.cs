/*
 * Report settings type that declares nothing and inherits all its members from
 * ReportConfigurationsBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.SK10DailyProductionOperationsReport;

public class SK10DailyProductionOperationsReportConfigurations : ReportConfigurationsBase
{

}
