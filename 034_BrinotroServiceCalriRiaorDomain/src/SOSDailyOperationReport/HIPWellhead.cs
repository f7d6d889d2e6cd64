/*
 * Maps one wellhead row to string properties that all start null. Every Column attribute has an
 * empty header text, 0 as its first and last integers and Contains mode, so the second integer
 * alone distinguishes the entries. That integer runs from 1 to 13 in sequence, then jumps to 16,
 * leaving 14 and 15 unused here.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;

public class HIPWellhead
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
    [Column("", 0, 6, 0, StringComparingMode.Contains)]
    public string? ChokeBase { get; set; } = null!;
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
    public string? CI { get; set; } = null!;
    [Column("", 0, 13, 0, StringComparingMode.Contains)]
    public string? TCP { get; set; } = null!;
    /// <summary>
    /// A property added for 14 or 15 would need an integer that no other entry here uses.
    /// </summary>
    [Column("", 0, 16, 0, StringComparingMode.Contains)]
    public string? CIPumpStatus { get; set; } = null!;
}
