/*
 * Empty subclass of ReportConfigurationsBase; being its own type lets IOptions bind separate
 * settings for oil metering reports.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering
{
    public class DailyOilMeteringReportConfigurations : ReportConfigurationsBase
    {

    }
}
