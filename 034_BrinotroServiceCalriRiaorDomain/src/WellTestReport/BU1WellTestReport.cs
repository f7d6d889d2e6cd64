/*
 * Declares a row type for well test reports that implements IWellTestReportDetail and stores every
 * value as a string, so nothing is parsed or converted here. The third argument of each Column
 * attribute numbers twenty of the properties from 0 through 19 in declaration order. WellName and
 * nine other properties carry no attribute.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport;
public class BU1WellTestReport : IWellTestReportDetail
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
    /// ChokeCM has no attribute here, so QgMMscfd at 5 follows Choke1per64 at 4 directly.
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
    public string DCPpsig { get; set; }
    public string DCTdegF { get; set; }
    public string SepPpsig { get; set; }
    public string SepTdegF { get; set; }
    /// <summary>
    /// The numbering resumes at 16 after WHTdegC at 15 because the four DCP and Sep properties
    /// above carry no attribute.
    /// </summary>
    [Column("", 0, 16)]
    public string CGRstbMMscf { get; set; }
    [Column("", 0, 17)]
    public string WGRbblMMscf { get; set; }
    [Column("", 0, 18)]
    public string DdownPercentage { get; set; }
    public string FBHP_PDG1 { get; set; }
    public string FBHP_PDG2 { get; set; }
    public string BHDdown_PDG1 { get; set; }
    public string BHDdown_PDG2 { get; set; }
    [Column("", 0, 19)]
    public string Remark { get; set; }
}
