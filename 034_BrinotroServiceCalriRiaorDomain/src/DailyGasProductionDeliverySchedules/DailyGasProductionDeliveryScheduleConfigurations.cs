/*
 * Configuration type for this schedule report that adds nothing of its own, so all settings come
 * from ReportConfigurationsBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasProductionDeliverySchedules;

public class DailyGasProductionDeliveryScheduleConfigurations : ReportConfigurationsBase
{
    public DailyGasProductionDeliveryScheduleConfigurations()
    {
    }
}
