/*
 * Maps one wellhead row in the same pattern as HIPWellhead, with empty header texts so that the
 * second integer alone selects each value. Unlike HIPWellhead, it has no entry at 6 or 16, and it
 * puts ICP at 12 where HIPWellhead has CI.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;

public class LWPWellhead
{
    [Column("", 0, 1, 0, StringComparingMode.Contains)]
    public string? Well { get; set; } = null!;
    [Column("", 0, 2, 0, StringComparingMode.Contains)]
    public string? Status { get; set; } = null!;
    [Column("", 0, 3, 0, StringComparingMode.Contains)]
    public string? THP { get; set; } = null!;
    [Column("", 0, 4, 0, StringComparingMode.Contains)]
    public string? THT { get; set; } = null!;
    [Column("", 0, 5, 0, StringComparingMode.Contains)]
    public string? ChokePercentage { get; set; } = null!;
    /// <summary>
    /// ChokeMode keeps the integer 7 although no entry here uses 6.
    /// </summary>
    [Column("", 0, 7, 0, StringComparingMode.Contains)]
    public string? ChokeMode { get; set; } = null!;
    [Column("", 0, 8, 0, StringComparingMode.Contains)]
    public string? PCP { get; set; } = null!;
    [Column("", 0, 9, 0, StringComparingMode.Contains)]
    public string? SCP { get; set; } = null!;
    [Column("", 0, 10, 0, StringComparingMode.Contains)]
    public string? CCP { get; set; } = null!;
    [Column("", 0, 11, 0, StringComparingMode.Contains)]
    public string? UpTime { get; set; } = null!;
    [Column("", 0, 12, 0, StringComparingMode.Contains)]
    public string? ICP { get; set; } = null!;
    public string? CI { get; set; } = null!;
    /// <summary>
    /// TCP keeps 13, the same integer TCP uses in HIPWellhead.
    /// </summary>
    [Column("", 0, 13, 0, StringComparingMode.Contains)]
    public string? TCP { get; set; } = null!;
}
