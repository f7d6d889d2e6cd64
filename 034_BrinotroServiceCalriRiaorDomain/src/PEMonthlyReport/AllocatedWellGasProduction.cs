/*
 * Holds one dated row of allocated gas production with a column for each well, three totals and
 * three ratios. Every value is a nullable string, so nothing here parses numbers or dates and a
 * missing cell stays null.
 */
namespace Brinotro.Service.CalriRiaor.Domain.PEMonthlyReport;

public class AllocatedWellGasProduction
{
    public string? Date { get; set; }
    /// <summary>
    /// The per-well names from HL1 to BU3 match, one to one, the WellProduction constants in
    /// Constants.
    /// </summary>
    public string? HL1 { get; set; }
    public string? HL2 { get; set; }
    public string? HL3 { get; set; }
    public string? HL4 { get; set; }
    public string? HL5 { get; set; }
    public string? HL6 { get; set; }
    public string? HL7 { get; set; }
    public string? HL8 { get; set; }
    public string? HL9 { get; set; }
    public string? HL10 { get; set; }
    public string? HL11 { get; set; }
    public string? HL12 { get; set; }
    public string? HL13 { get; set; }
    public string? HM1 { get; set; }
    public string? HM2 { get; set; }
    public string? HM3 { get; set; }
    public string? HM4 { get; set; }
    public string? HM5 { get; set; }
    public string? HM6 { get; set; }
    public string? LA1 { get; set; }
    public string? LA2 { get; set; }
    public string? LA3 { get; set; }
    public string? LA4 { get; set; }
    public string? BU1ST1 { get; set; }
    public string? BU2 { get; set; }
    public string? BU3 { get; set; }

    /// <summary>
    /// The totals and ratios are kept as given and are not recomputed from the well columns.
    /// </summary>
    public string? TotalHIP { get; set; }
    public string? TotalFPSO { get; set; }
    public string? TotalSK10 { get; set; }
    public string? RatioHelang { get; set; }
    public string? RatioLayang { get; set; }
    public string? RatioBeryl { get; set; }
}
