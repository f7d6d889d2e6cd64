/*
 * Holds one row of allocated condensate data as a date and total, both kept as text.
 */
namespace Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;

public class AllocatedWellCondensateProduction
{
    public string? Date { get; set; }
    public string? TotalCondyDivert { get; set; }
}
