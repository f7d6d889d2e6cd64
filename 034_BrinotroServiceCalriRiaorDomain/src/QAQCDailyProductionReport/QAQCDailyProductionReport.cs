/*
 * Holds a QAQC daily production report as a file path plus a list of per-well detail rows. It also
 * defines an IMPORT string constant.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.QAQCDailyProductionReport;
public class Constants
{
    public const string IMPORT = "IMPORT";
}

public class QAQCDailyProductionReport
{
    public string? FilePath {get;set;}
    /// <summary>
    /// Starts empty, not null, so a report with no detail rows can be enumerated safely.
    /// </summary>
    public List<QAQCDailyProductionReportDetail> QAQCDailyProductionReportDetails {get;set;} = [];
}

public class QAQCDailyProductionReportDetail
{
    /// <summary>
    /// Has no Column attribute, so no column mapping for the date is declared here.
    /// </summary>
    public string? Date {get;set;}
    /// <summary>
    /// The attributes differ only in their second argument: 0, 4, 5, 3 and 2. That argument alone
    /// tells these five fields apart.
    /// </summary>
    [Column("", 0, 0, 0, StringComparingMode.Contains)]
    public string? WellName {get;set;}
    [Column("", 0, 4, 0, StringComparingMode.Contains)]
    public string? FTHP_psig { get; set; }
    [Column("", 0, 5, 0, StringComparingMode.Contains)]
    public string? THT_degF { get; set; }
    [Column("", 0, 3, 0, StringComparingMode.Contains)]
    public string? ChokePercentage { get; set; }
    [Column("", 0, 2, 0, StringComparingMode.Contains)]
    public string? FlowingHours { get; set; }
}
