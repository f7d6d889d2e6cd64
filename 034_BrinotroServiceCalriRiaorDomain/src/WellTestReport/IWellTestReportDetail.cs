/*
 * Defines one row of a well test report as settable text fields, so values are kept exactly as
 * read and any numeric parsing or unit handling is left to callers.
 */
namespace Brinotro.Service.CalriRiaor.Domain.WellTestReport
{
    public interface IWellTestReportDetail
    {
        string? WellName { get; set; }
        string? Date { get; set; }
        string? TestDuration { get; set; }
        string? Sand { get; set; }
        string? ChokePercentage { get; set; }
        string? Choke1per64 { get; set; }
        string? WHFPpsig { get; set; }
        string? WHTdegF { get; set; }
        string? DCPpsig { get; set; }
        string? DCTdegF { get; set; }
        string? SepPpsig { get; set; }
        string? SepTdegF { get; set; }
        string? QgMMscfd { get; set; }
        string? Condstbd { get; set; }
        string? Wtrstbd { get; set; }
        string? CGRstbMMscf { get; set; }
        string? WGRbblMMscf { get; set; }
        string? ChokeCM { get; set; }
        string? Qge3m3d { get; set; }
        string? Condm3d { get; set; }
        string? Wtrm3d { get; set; }
        string? WHSPpsig { get; set; }
        string? WHFPKpag { get; set; }
        /// <summary>
        /// WHTdegC is a separate field beside WHTdegF; nothing here keeps the two consistent, and
        /// either may be null.
        /// </summary>
        string? WHTdegC { get; set; }
        string? DdownPercentage { get; set; }
        /// <summary>
        /// The PDG1 and PDG2 values are independent nullable fields.
        /// </summary>
        string? FBHP_PDG1 { get; set; }
        string? FBHP_PDG2 { get; set; }
        string? BHDdown_PDG1 { get; set; }
        string? BHDdown_PDG2 { get; set; }
        string? Remark { get; set; }
    }
}
