/*
 * Collects everything read for one PE monthly report: its file path, an identifier tagged with a
 * Column attribute, and four collections of parsed rows.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;

public class PEMonthlyReport
{
    public string? FilePath { get; set; }

    [Column("", 0, 2, 0, StringComparingMode.Contains, 10)]
    public string? MessageIdentifier { get; set; }

    /// <summary>
    /// All four collections start empty rather than null, so rows can be added at once. The setters
    /// can still replace them.
    /// </summary>
    public Dictionary<string, List<ReservoirWellZoneProduction>> ReservoirWellZoneProductionDataDict { get; set; } = new();

    public List<AllocatedWellGasProduction> AllocatedWellGasProductions { get; set; } = [];

    public List<AllocatedWellCondensateProduction> AllocatedWellCondensateProductions { get; set; } = [];

    public Dictionary<string, List<WellProduction>> WellProductionDataDict { get; set; } = new();
}
