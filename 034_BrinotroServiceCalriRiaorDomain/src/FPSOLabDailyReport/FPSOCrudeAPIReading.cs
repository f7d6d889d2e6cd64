/*
 * Wraps the single inlet separator API value, which is tagged with a fourth argument of 3 like
 * COT_API.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport;

public class FPSOCrudeAPIReading
{
    [Column("Inlet Sep", 1, 5, 3, StringComparingMode.Contains)]
    public string InletSep_API { get; set; }
}
