/*
 * Empty subclass that gives condensate stream report settings their own options type.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.CondensateStreamReport
{
    public class CondensateStreamReportConfigurations : ReportConfigurationsBase
    {
    }
}
