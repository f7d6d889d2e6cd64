/*
 * Holds the net lifting figure from a labelled cell and a list of upcoming lifting rows that
 * starts empty rather than null.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport;

public class LiftingOperation
{
    [Column("3. Net Lifting (BBL)", 1, 6, 0, StringComparingMode.Contains)]

    public string NetLifting { get; set; }

    public List<NextLiftingDetail> NextLiftingDetails { get; set; } = new List<NextLiftingDetail>();
}
