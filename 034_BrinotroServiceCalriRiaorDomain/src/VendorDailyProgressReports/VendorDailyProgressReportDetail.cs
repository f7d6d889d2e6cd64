/*
 * Describes one tab of a vendor daily progress report: the scalar fields carry Column attributes,
 * while the two activity lists hold VendorActivity entries.
 */
namespace Brinotro.Service.CalriRiaor.Domain.VendorDailyProgressReports;

using System.Collections.Generic;

using Brinotro.Service.CalriRiaor.Domain.Excels;

public class VendorDailyProgressReportDetail
{
    public string TabName { get; set; }

    [Column("DATE", 8, 9, 0, StringComparingMode.Equals, -1)]
    public string Date { get; set; }

    /// <summary>
    /// Contractor and ProjectTitle share every Column argument except the header text.
    /// </summary>
    [Column("CONTRACTOR", 1, 3, 0, StringComparingMode.Contains, -1)]
    public string Contractor { get; set; }

    [Column("PROJECT TITILE", 1, 3, 0, StringComparingMode.Contains, -1)]
    public string ProjectTitle { get; set; }

    /// <summary>
    /// Plan and Actual differ only in header text, and both use Equals comparison.
    /// </summary>
    [Column("Plan", 1, 10, 0, StringComparingMode.Equals, -1)]
    public string WorkActivityPlan { get; set; }

    [Column("Actual", 1, 10, 0, StringComparingMode.Equals, -1)]
    public string WorkActivityActual { get; set; }

    public ICollection<VendorActivity> TodayWorkProgress { get; set; } = new List<VendorActivity>();

    public ICollection<VendorActivity> PlanForTomorrow { get; set; } = new List<VendorActivity>();
}
