/*
 * Holds one date text, matched by the exact header Date with the integers 10, 11 and 0.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;

public class HSERelatedIssue
{
    [Column("Date", 10, 11, 0, StringComparingMode.Equals)]
    public string? DrillExcirseDate { get; set; } = null!;
}
