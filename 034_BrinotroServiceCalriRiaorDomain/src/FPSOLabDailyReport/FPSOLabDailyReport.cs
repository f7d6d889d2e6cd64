/*
 * Holds the source file path and a collection of per-date detail entries. The collection is
 * initialised empty, so it is never null on a new instance.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport;

public class FPSOLabDailyReport
{
    public ICollection<FPSOLabDailyReportDetail> FPSOLabDailyReportDetails { get; set; } = new List<FPSOLabDailyReportDetail>();
    public string FilePath { get; set; }
}
