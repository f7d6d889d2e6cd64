/*
 * Adds no members, so options injection can bind this report's settings on their own.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.AvailabilityAndReliabilityReport
{
    public class AvailabilityAndReliabilityReportConfigurations : ReportConfigurationsBase
    {
    }
}
