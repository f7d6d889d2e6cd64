/*
 * Groups the detail rows read for one file path and message identifier.
 */
namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

public class WellTestReport
{
    public string FilePath { get; set; }
    public string MessageIdentifier { get; set; }

    /// <summary>
    /// Starts as an empty list, so rows can be added without a null check.
    /// </summary>
    public List<IWellTestReportDetail> WellTestReportDetails { get; set; } =
        new List<IWellTestReportDetail>();
}
