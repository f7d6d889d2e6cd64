/*
 * One upcoming lifting row. Both attributes have empty header labels and differ only in the third
 * argument, 9 versus 11.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport;

public class NextLiftingDetail
{
    [Column("", 0, 9, 0, StringComparingMode.Contains)]
    public string NextLiftingDateRange { get; set; }
    [Column("", 0, 11, 0, StringComparingMode.Contains)]
    public string TargetLiftingValume { get; set; }



}
