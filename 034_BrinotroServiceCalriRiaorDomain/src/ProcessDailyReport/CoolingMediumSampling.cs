/*
 * Maps five cooling medium readings to their report labels. Every Column attribute uses column
 * location 12 and value location 13 and matches by Contains. Each label therefore only needs to
 * appear inside the cell text. A label that is part of other text could match the wrong row.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.ProcessDailyReport;

public class CoolingMediumSampling
{
    [Column("Salinity, QT-6901", columnLocation: 12, valueLocation: 13, stringComparingMode: StringComparingMode.Contains)]
    public string? SalinityQT_6901 { get; set; }
    [Column("pH ( Innopro GH 855 )", columnLocation: 12, valueLocation: 13, stringComparingMode: StringComparingMode.Contains)]
    public string? PH_InnoproGH855 { get; set; }
    [Column("Nitrite (NALCO-8338 )", columnLocation: 12, valueLocation: 13, stringComparingMode: StringComparingMode.Contains)]
    public string? NitriteNALCO_8338 { get; set; }
    [Column("Iron Count", columnLocation: 12, valueLocation: 13, stringComparingMode: StringComparingMode.Contains)]
    public string? IronCount { get; set; }
    [Column("S-6970, DP", columnLocation: 12, valueLocation: 13, stringComparingMode: StringComparingMode.Contains)]
    public string? S_6970_DP { get; set; }
}
