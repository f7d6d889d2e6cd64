/*
 * Holds one muster list and ERT report record as strings. Date and FilePath carry no Column
 * attribute, while the six headcount properties are bound by Column attributes whose header text
 * is matched with StringComparingMode.Contains. The configuration class adds nothing to its base.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using System;
using System.Linq;

namespace Brinotro.Service.CalriRiaor.Domain.MusterListAndERTReport;

public class MusterListAndERTReport
{
    public string Date { get; set; }
    public string FilePath { get; set; }

    [Column("JX Syteren", 11, 15, 0, StringComparingMode.Contains)]
    public string JXSyteren { get; set; }

    [Column("Catering BCSB", 11, 15, 0, StringComparingMode.Contains)]
    public string CateringBCSB { get; set; }

    [Column("Contractors / Vendors", 11, 15, 0, StringComparingMode.Contains)]
    public string ContractorsAndVendors { get; set; }

    /// <summary>
    /// The header text holds two spaces between "LQ" and "personnel", so a substring match finds
    /// only a header with that same spacing.
    /// </summary>
    [Column("No. of LQ  personnel", 10, 15, 0, StringComparingMode.Contains)]
    public string LQPersonnelNumber { get; set; }

    [Column("No. of ALQ", 10, 15, 0, StringComparingMode.Contains)]
    public string ALQNumber { get; set; }

    [Column("TOTAL HIP POB", 12, 15, 0, StringComparingMode.Contains)]
    public string TotalHIPPOB { get; set; }
}

/// <summary>
/// Has no members of its own; every setting comes from ReportConfigurationsBase.
/// </summary>
public class MusterListAndERTReportConfigurations : ReportConfigurationsBase
{
}
