/*
 * Describes wellhead values to pick from a spreadsheet. Each string property has a Column
 * attribute that gives a label, location numbers and Contains matching, so a cell that merely
 * includes the label text counts as a match. The lists start empty, so they are never null unless
 * they are reassigned.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport;

public class WellheadParameter
{
    [Column("E-0420", columnLocation: 0, valueLocation: 2, stringComparingMode: StringComparingMode.Contains)]
    public string WellStreamCooler_E0420 { get; set; }

    [Column("E-0430", columnLocation: 0, valueLocation: 2, stringComparingMode: StringComparingMode.Contains)]
    public string WellStreamCooler_E0430 { get; set; }

    [Column("S-0400", columnLocation: 0, valueLocation: 2, stringComparingMode: StringComparingMode.Contains)]
    public string SandFilterS0400 { get; set; }

    /// <summary>
    /// Unlike its neighbours, this one passes four numbers positionally instead of naming
    /// columnLocation and valueLocation.
    /// </summary>
    [Column("PC-2901", 10, 10, 2, StringComparingMode.Contains)]
    public string PC2901SetPoint { get; set; }

    [Column("V-3501", columnLocation: 0, valueLocation: 2, stringComparingMode: StringComparingMode.Contains)]
    public string DesanderActivities { get; set; }

    [Column("Point Value", columnLocation: 3, valueLocation: 5, stringComparingMode: StringComparingMode.Contains)]
    public string ProductionSeparatorV2010PointValue { get; set; }

    /// <summary>
    /// This has the same label and columnLocation as the property above; only valueLocation, 7 here
    /// and 5 there, tells the two apart.
    /// </summary>
    [Column("Point Value", columnLocation: 3, valueLocation: 7, stringComparingMode: StringComparingMode.Contains)]
    public string TestSeparatorV2000PointValue { get; set; }

    public List<HIPWellhead> HIPWellheads { get; set; } = [];


    public List<LWPWellhead> LWPWellheads { get; set; } = [];
}
