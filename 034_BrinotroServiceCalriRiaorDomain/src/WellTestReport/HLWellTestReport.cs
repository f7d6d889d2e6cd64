/*
 * Declares a report row type implementing IWellTestReportDetail, with Column attributes that
 * number twenty-five string properties from 0 through 24 in declaration order. In this layout
 * ChokeCM and the four DCP and Sep properties are numbered. WellName and the four PDG-related
 * properties carry no attribute and sit outside the sequence.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

public class HLWellTestReport : IWellTestReportDetail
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
    /// <summary>
    /// ChokeCM takes 5 here, which moves QgMMscfd to 6, one place later than in the BU1 and LA3
    /// types.
    /// </summary>
    [Column("", 0, 5)]
    public string ChokeCM { get; set; }
    [Column("", 0, 6)]
    public string QgMMscfd { get; set; }
    [Column("", 0, 7)]
    public string Qge3m3d { get; set; }
    [Column("", 0, 8)]
    public string Condstbd { get; set; }
    [Column("", 0, 9)]
    public string Condm3d { get; set; }
    [Column("", 0, 10)]
    public string Wtrstbd { get; set; }
    [Column("", 0, 11)]
    public string Wtrm3d { get; set; }
    [Column("", 0, 12)]
    public string WHSPpsig { get; set; }
    [Column("", 0, 13)]
    public string WHFPpsig { get; set; }
    [Column("", 0, 14)]
    public string WHFPKpag { get; set; }
    [Column("", 0, 15)]
    public string WHTdegF { get; set; }
    [Column("", 0, 16)]
    public string WHTdegC { get; set; }
    /// <summary>
    /// The DCP and Sep values take 17 to 20 in this layout, so the ratio columns that follow start
    /// at 21.
    /// </summary>
    [Column("", 0, 17)]
    public string DCPpsig { get; set; }
    [Column("", 0, 18)]
    public string DCTdegF { get; set; }
    [Column("", 0, 19)]
    public string SepPpsig { get; set; }
    [Column("", 0, 20)]
    public string SepTdegF { get; set; }
    [Column("", 0, 21)]
    public string CGRstbMMscf { get; set; }
    [Column("", 0, 22)]
    public string WGRbblMMscf { get; set; }
    [Column("", 0, 23)]
    public string DdownPercentage { get; set; }
    /// <summary>
    /// These four PDG properties have no attribute, so Remark follows DdownPercentage directly at
    /// 24.
    /// </summary>
    public string FBHP_PDG1 { get; set; }
    public string FBHP_PDG2 { get; set; }
    public string BHDdown_PDG1 { get; set; }
    public string BHDdown_PDG2 { get; set; }
    [Column("", 0, 24)]
    public string Remark { get; set; }
}
