/*
 * Adds no settings; its type gives the QAQC search service its own options.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.QAQCDailyProductionReport;

public class QAQCDailyProductionReportConfigurations : ReportConfigurationsBase
{
}
