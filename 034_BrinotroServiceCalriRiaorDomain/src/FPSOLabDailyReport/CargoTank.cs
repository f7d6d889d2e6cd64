/*
 * One cargo tank row holding a number, an API reading and remarks. Each attribute has an empty
 * header label.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOLabDailyReport;

public class CargoTank
{

    [Column("", 0, 1, 0, StringComparingMode.Contains)]
    public string COT_NO { get; set; }

    /// <summary>
    /// This is the only field here whose fourth argument is 3, the same value used by InletSep_API.
    /// </summary>
    [Column("", 0, 5, 3, StringComparingMode.Contains)]
    public string COT_API { get; set; }

    [Column("", 0, 7, 0, StringComparingMode.Contains)]
    public string Remarks { get; set; }
}
