/*
 * Declares a report row type implementing IWellTestReportDetail, with twenty-six attributed string
 * properties numbered 0 through 25 in declaration order, the most of the report types here. It
 * matches the HL layout except for one extra property, Choke1per64Old. Like HL, it leaves WellName
 * and the four PDG-related properties without an attribute.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;

public class HMWellTestReport : IWellTestReportDetail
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
    /// <summary>
    /// Choke1per64Old takes 4 and pushes Choke1per64 to 5, so every later number is one higher than
    /// in HLWellTestReport. For example, Remark is 25 here against 24 there.
    /// </summary>
    [Column("", 0, 4)]
    public string Choke1per64Old { get; set; }
    [Column("", 0, 5)]
    public string Choke1per64 { get; set; }
    [Column("", 0, 6)]
    public string ChokeCM { get; set; }
    [Column("", 0, 7)]
    public string QgMMscfd { get; set; }
    [Column("", 0, 8)]
    public string Qge3m3d { get; set; }
    [Column("", 0, 9)]
    public string Condstbd { get; set; }
    [Column("", 0, 10)]
    public string Condm3d { get; set; }
    [Column("", 0, 11)]
    public string Wtrstbd { get; set; }
    [Column("", 0, 12)]
    public string Wtrm3d { get; set; }
    [Column("", 0, 13)]
    public string WHSPpsig { get; set; }
    [Column("", 0, 14)]
    public string WHFPpsig { get; set; }
    [Column("", 0, 15)]
    public string WHFPKpag { get; set; }
    [Column("", 0, 16)]
    public string WHTdegF { get; set; }
    [Column("", 0, 17)]
    public string WHTdegC { get; set; }
    [Column("", 0, 18)]
    public string DCPpsig { get; set; }
    [Column("", 0, 19)]
    public string DCTdegF { get; set; }
    [Column("", 0, 20)]
    public string SepPpsig { get; set; }
    [Column("", 0, 21)]
    public string SepTdegF { get; set; }
    [Column("", 0, 22)]
    public string CGRstbMMscf { get; set; }
    [Column("", 0, 23)]
    public string WGRbblMMscf { get; set; }
    [Column("", 0, 24)]
    public string DdownPercentage { get; set; }
    /// <summary>
    /// These four properties carry no attribute, which leaves DdownPercentage at 24 followed by
    /// Remark at 25.
    /// </summary>
    public string FBHP_PDG1 { get; set; }
    public string FBHP_PDG2 { get; set; }
    public string BHDdown_PDG1 { get; set; }
    public string BHDdown_PDG2 { get; set; }
    [Column("", 0, 25)]
    public string Remark { get; set; }
}
