/*
 * Deferment detail report settings that add nothing to ReportConfigurationsBase.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.DefermentDetailReports
{
    public class DefermentDetailReportConfigurations : ReportConfigurationsBase
    {
        public DefermentDetailReportConfigurations() { }
    }
}
