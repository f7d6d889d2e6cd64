/*
 * Holds a single consumption figure, read under the "Diesel MGO" label rather than one matching
 * its name.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport;

public class ProductGas
{
    [Column("Diesel MGO", 1, 11, 0, StringComparingMode.Contains)]
    public string TotalConsumptionMT { get; set; }
}
