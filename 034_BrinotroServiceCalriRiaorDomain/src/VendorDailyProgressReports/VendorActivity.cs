/*
 * Holds one activity text, the list element of a detail's progress and plans.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports;

using Brinotro.Service.CalriRiaor.Domain.Excels;

public class VendorActivity
{
    [Column("", 0, 2, 0, StringComparingMode.Contains, -1)]
    public string Activity { get; set; }
}
