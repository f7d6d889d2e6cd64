/*
 * Holds one parsed daily report: a date string, the source file path and four section objects. The
 * sections are created on construction, so a new instance never has them null.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport;

public class FPSOHelangDailyReport
{

    /// <summary>
    /// This is the only attribute in this class with an empty header label and a sixth argument, 2.
    /// FilePath and the section properties carry no attribute.
    /// </summary>
    [Column("", 0, 8, 0, StringComparingMode.Contains, 2)]
    public string Date { get; set; }
    public string FilePath { get; set; }

    public HealthSafetyEnvironment HealthSafetyEnvironment { get; set; } = new HealthSafetyEnvironment();
    public ProductionFigure ProductionFigure { get; set; } = new ProductionFigure();
    public ProductGas ProductGas { get; set; } = new ProductGas();
    public LiftingOperation LiftingOperations { get; set; } = new LiftingOperation();
}
