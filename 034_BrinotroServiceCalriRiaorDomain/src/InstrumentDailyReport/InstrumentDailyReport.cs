namespace Brinotro.Service.CalriRiaor.Domain.InstrumentDailyReport;

/// <summary>
/// Represents a report.
/// </summary>
public class InstrumentDailyReport
{
    /// <summary>
    /// Gets or sets the file path.
    /// </summary>
    public string FilePath { get; set; }
    /// <summary>
    /// Gets or sets the date.
    /// </summary>
    public string? Date { get; set; }
    /// <summary>
    /// Gets or sets the gas content.
    /// </summary>
    public string? GasContent { get; set; }
    /// <summary>
    /// Gets or sets the condensate content.
    /// </summary>
    public string? CondyContent { get; set; }
    /// <summary>
    /// Gets or sets the DCS, FGS, ASD and communication notes.
    /// </summary>
    public string? DCS_FGS_ASD_Communication { get; set; }
    /// <summary>
    /// Gets or sets the LWP notes.
    /// </summary>
    public string? LWP { get; set; }
}
