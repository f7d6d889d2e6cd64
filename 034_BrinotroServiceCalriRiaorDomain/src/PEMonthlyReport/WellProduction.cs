/*
 * Holds one well's production record as strings: the well and zone names, A and B coefficients for
 * gas, condensate and water, and a collection of per-zone values.
 */
using System.Collections.Generic;

namespace Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;

public class WellProduction
{
    public string Date { get; set; }
    public string WellName { get; set; }
    public string ProductionZoneName { get; set; }
    public string CoefficientGasA { get; set; }
    public string CoefficientGasB { get; set; }
    public string CoefficientCondensateA { get; set; }
    public string CoefficientCondensateB { get; set; }
    public string CoefficientWaterA { get; set; }
    public string CoefficientWaterB { get; set; }
    /// <summary>
    /// Starts as an empty collection, so callers can add zones without a null check unless it is
    /// reassigned.
    /// </summary>
    public ICollection<WellProductionZone> ProductionZones { get; set; } = [];
}

/// <summary>
/// Holds one zone's name, split ratio, and gas, CGR, condensate and water values, all as strings.
/// </summary>
public class WellProductionZone
{
    public string Name { get; set; }
    public string SplitRatio { get; set; }
    public string Gas { get; set; }
    public string CGR { get; set; }
    public string Condensate { get; set; }
    public string Water { get; set; }
}
