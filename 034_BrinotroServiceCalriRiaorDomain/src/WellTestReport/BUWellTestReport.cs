/*
 * Declares a report row type implementing IWellTestReportDetail, with Column attributes that
 * number twenty-four string properties from 0 through 23 in declaration order. Unlike the BU1 and
 * LA3 layouts, the two FBHP_PDG values and the two BHDdown_PDG values are numbered. WellName,
 * ChokeCM and the four DCP and Sep properties have no attribute.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

public class BUWellTestReport : IWellTestReportDetail
{
    public string WellName { get; set; }

    [Column("", 0, 0)]
    public string Date { get; set; }
    [Column("", 0, 1)]
    public string TestDuration { get; set; }
    [Column("", 0, 2)]
    public string Sand { get; set; }
    [Column("", 0, 3)]
    public string ChokePercentage { get; set; }
    [Column("", 0, 4)]
    public string Choke1per64 { get; set; }
    public string ChokeCM { get; set; }
    [Column("", 0, 5)]
    public string QgMMscfd { get; set; }
    [Column("", 0, 6)]
    public string Qge3m3d { get; set; }
    [Column("", 0, 7)]
    public string Condstbd { get; set; }
    [Column("", 0, 8)]
    public string Condm3d { get; set; }
    [Column("", 0, 9)]
    public string Wtrstbd { get; set; }
    [Column("", 0, 10)]
    public string Wtrm3d { get; set; }
    [Column("", 0, 11)]
    public string WHSPpsig { get; set; }
    [Column("", 0, 12)]
    public string WHFPpsig { get; set; }
    [Column("", 0, 13)]
    public string WHFPKpag { get; set; }
    [Column("", 0, 14)]
    public string WHTdegF { get; set; }
    [Column("", 0, 15)]
    public string WHTdegC { get; set; }
    /// <summary>
    /// The FBHP_PDG pair takes 16 and 17 right after WHTdegC, so every later number is two higher
    /// than in BU1WellTestReport.
    /// </summary>
    [Column("", 0, 16)]
    public string FBHP_PDG1 { get; set; }
    [Column("", 0, 17)]
    public string FBHP_PDG2 { get; set; }
    public string DCPpsig { get; set; }
    public string DCTdegF { get; set; }
    public string SepPpsig { get; set; }
    public string SepTdegF { get; set; }
    [Column("", 0, 18)]
    public string CGRstbMMscf { get; set; }
    [Column("", 0, 19)]
    public string WGRbblMMscf { get; set; }
    [Column("", 0, 20)]
    public string DdownPercentage { get; set; }
    /// <summary>
    /// The BHDdown_PDG pair sits at 21 and 22, after DdownPercentage at 20, which leaves Remark at
    /// 23.
    /// </summary>
    [Column("", 0, 21)]
    public string BHDdown_PDG1 { get; set; }
    [Column("", 0, 22)]
    public string BHDdown_PDG2 { get; set; }
    [Column("", 0, 23)]
    public string Remark { get; set; }
}
