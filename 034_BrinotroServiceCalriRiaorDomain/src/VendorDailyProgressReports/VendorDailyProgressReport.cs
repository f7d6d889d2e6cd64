/*
 * Groups the details parsed from one report file with that file's path.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports;

using System.Collections.Generic;

using Brinotro.Service.CalriRiaor.Domain.DataFiles;

public class VendorDailyProgressReport
{
    public string FilePath { get; set; }
    /// <summary>
    /// Starts as an empty list, so details can be added without a null check.
    /// </summary>
    public ICollection<VendorDailyProgressReportDetail> VendorDailyProgressReportDetails { get; set; } =
        new List<VendorDailyProgressReportDetail>();
}
