/*
 * Holds one row of a well test report as plain strings, so no value is parsed or checked here.
 * Twenty properties carry a Column attribute that differs only in its third argument, numbered 0
 * to 19 in declaration order, while ten properties have no attribute.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

public class LAWellTestReport : IWellTestReportDetail
{
    /// <summary>
    /// WellName is one of the properties without a Column attribute.
    /// </summary>
    public string WellName { get; set; }

    [Column("", 0, 0, 0, StringComparingMode.Contains)]
    public string Date { get; set; }

    [Column("", 0, 1, 0, StringComparingMode.Contains)]
    public string TestDuration { get; set; }

    [Column("", 0, 2, 0, StringComparingMode.Contains)]
    public string Sand { get; set; }

    [Column("", 0, 3, 0, StringComparingMode.Contains)]
    public string ChokePercentage { get; set; }

    [Column("", 0, 4, 0, StringComparingMode.Contains)]
    public string Choke1per64 { get; set; }

    /// <summary>
    /// ChokeCM has no Column attribute, so the numbering goes straight from Choke1per64 (4) to
    /// QgMMscfd (5).
    /// </summary>
    public string ChokeCM { get; set; }

    [Column("", 0, 5, 0, StringComparingMode.Contains)]
    public string QgMMscfd { get; set; }

    [Column("", 0, 6, 0, StringComparingMode.Contains)]
    public string Qge3m3d { get; set; }

    [Column("", 0, 7, 0, StringComparingMode.Contains)]
    public string Condstbd { get; set; }

    [Column("", 0, 8, 0, StringComparingMode.Contains)]
    public string Condm3d { get; set; }

    [Column("", 0, 9, 0, StringComparingMode.Contains)]
    public string Wtrstbd { get; set; }

    [Column("", 0, 10, 0, StringComparingMode.Contains)]
    public string Wtrm3d { get; set; }

    [Column("", 0, 11, 0, StringComparingMode.Contains)]
    public string WHSPpsig { get; set; }

    [Column("", 0, 12, 0, StringComparingMode.Contains)]
    public string WHFPpsig { get; set; }

    [Column("", 0, 13, 0, StringComparingMode.Contains)]
    public string WHFPKpag { get; set; }

    [Column("", 0, 14, 0, StringComparingMode.Contains)]
    public string WHTdegC { get; set; }

    [Column("", 0, 15, 0, StringComparingMode.Contains)]
    public string WHTdegF { get; set; }

    /// <summary>
    /// DCPpsig through SepTdegF have no Column attribute, so WHTdegF (15) is followed directly by
    /// CGRstbMMscf (16).
    /// </summary>
    public string DCPpsig { get; set; }

    public string DCTdegF { get; set; }

    public string SepPpsig { get; set; }

    public string SepTdegF { get; set; }

    [Column("", 0, 16, 0, StringComparingMode.Contains)]
    public string CGRstbMMscf { get; set; }

    [Column("", 0, 17, 0, StringComparingMode.Contains)]
    public string WGRbblMMscf { get; set; }

    [Column("", 0, 18, 0, StringComparingMode.Contains)]
    public string DdownPercentage { get; set; }

    /// <summary>
    /// The four PDG properties likewise have no attribute, and Remark takes the last index, 19.
    /// </summary>
    public string FBHP_PDG1 { get; set; }

    public string FBHP_PDG2 { get; set; }

    public string BHDdown_PDG1 { get; set; }

    public string BHDdown_PDG2 { get; set; }

    [Column("", 0, 19, 0, StringComparingMode.Contains)]
    public string Remark { get; set; }
}
