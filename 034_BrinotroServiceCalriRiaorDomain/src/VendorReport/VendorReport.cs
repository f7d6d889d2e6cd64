/*
 * Flat record of one vendor report: the source file path plus four text fields.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorReport;


public class VendorReport
{
    public string FilePath { get; set; }
    public string Date { get; set; }

    public string VendorName { get; set; }

    public string TodaySummary { get; set; }

    public string TomorrowPlan { get; set; }
}
