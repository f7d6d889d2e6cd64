/*
 * Declares a report row type implementing IWellTestReportDetail whose properties and Column
 * numbering match BU1WellTestReport. Twenty string properties are numbered 0 through 19 in
 * declaration order, and WellName plus nine others have no attribute.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;
public class LA3WellTestReport : IWellTestReportDetail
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
    /// ChokeCM has no attribute, so QgMMscfd takes 5 right after Choke1per64 at 4.
    /// </summary>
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
    /// These four DCP and Sep properties carry no attribute, so CGRstbMMscf continues at 16 after
    /// WHTdegC at 15.
    /// </summary>
    public string DCPpsig { get; set; }
    public string DCTdegF { get; set; }
    public string SepPpsig { get; set; }
    public string SepTdegF { get; set; }
    [Column("", 0, 16)]
    public string CGRstbMMscf { get; set; }
    [Column("", 0, 17)]
    public string WGRbblMMscf { get; set; }
    [Column("", 0, 18)]
    public string DdownPercentage { get; set; }
    /// <summary>
    /// The PDG-related properties have no attribute either, which is why Remark ends the sequence
    /// at 19 right after DdownPercentage at 18.
    /// </summary>
    public string FBHP_PDG1 { get; set; }
    public string FBHP_PDG2 { get; set; }
    public string BHDdown_PDG1 { get; set; }
    public string BHDdown_PDG2 { get; set; }
    [Column("", 0, 19)]
    public string Remark { get; set; }
}
