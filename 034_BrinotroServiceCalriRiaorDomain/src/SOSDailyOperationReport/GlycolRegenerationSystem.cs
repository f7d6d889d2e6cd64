/*
 * Maps the glycol regeneration section of the daily report onto string properties that start null.
 * Train A entries use 0 and 5 as their first two integers and train B entries use 6 and 10, with
 * the last integer 0 throughout. The station recycle entries use 12.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;

public class GlycolRegenerationSystem
{
    #region Column F
    [Column("Glycol Regent Train A", 0, 5, 0, StringComparingMode.Contains)]
    public string? GlycolRegentTrainAStatus { get; set; } = null!;
    #endregion

    #region Column L
    [Column("Glycol Regent Train B", 6, 10, 0, StringComparingMode.Contains)]
    public string? GlycolRegentTrainBStatus { get; set; } = null!;
    #endregion

    /// <summary>
    /// Both PV-2015 entries share the header text and the first integer 12. Only the second integer
    /// separates them: 13 for the control value and 14 for the percentage.
    /// </summary>
    [Column("Station Recycle PV-2015", 12, 13, 0, StringComparingMode.Contains)]
    public string? StationRecyclePV2015Control { get; set; } = null!;

    [Column("Station Recycle PV-2015", 12, 14, 0, StringComparingMode.Contains)]
    public string? StationRecyclePV2015Percentage { get; set; } = null!;

    [Column("Glycol Pre-Scrubber V-2200 pH", 0, 5, 0, StringComparingMode.Contains)]
    public string? GlycolPreScrubber_V2200_PH { get; set; } = null!;

    [Column("Glycol Pre-Scrubber V-2200, Iron Count", 6, 10, 0, StringComparingMode.Contains)]
    public string? GlycolPreScrubber_V2200_FE { get; set; } = null!;

    [Column("Glycol Pump P-9525", 0, 5, 0, StringComparingMode.Contains)]
    public string? GlycolPumpP9525 { get; set; } = null!;
    [Column("Glycol Pump P-9530", 0, 5, 0, StringComparingMode.Contains)]
    public string? GlycolPumpP9530 { get; set; } = null!;
    [Column("Glycol Pump P-9625", 6, 10, 0, StringComparingMode.Contains)]
    public string? GlycolPumpP9625 { get; set; } = null!;
    [Column("Glycol Pump P-9630", 6, 10, 0, StringComparingMode.Contains)]
    public string? GlycolPumpP9630 { get; set; } = null!;


    /// <summary>
    /// Header texts are passed exactly as written. The A and B surge level and flow rate headers
    /// are spelled differently from each other, and this one contains a double space, so editing
    /// either changes what is sought.
    /// </summary>
    [Column("Surge Vessel Level  LL-150/HH-1100 mm", 0, 5, 0, StringComparingMode.Contains)]
    public string? GlycolTrainATodayLevel { get; set; } = null!;
    [Column("Glycol Flow rate (kg/hr) FI-9535", 0, 5, 0, StringComparingMode.Contains)]
    public string? GlycolTrainAFlowRate { get; set; } = null!;

    [Column("Surge Vessel Level LL/HH (150/1100 mm)", 6, 10, 0, StringComparingMode.Contains)]
    public string? GlycolTrainBTodayLevel { get; set; } = null!;
    [Column("Glycol Flow rate (kg/hr) FI9635", 6, 10, 0, StringComparingMode.Contains)]
    public string? GlycolTrainBFlowRate { get; set; } = null!;
}
