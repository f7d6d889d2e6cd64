/*
 * String fields for gas export, crude, produced water, flare, fuel gas and moisture figures, each
 * tied to a header label and a pair of numbers.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.FPSOHelangDailyReport;
public class ProductionFigure
{

    [Column("Daily (MMscf)", 1, 5, 0, StringComparingMode.Contains)]
    public string DailyGasExport { get; set; }


    [Column("Daily (Barrel) (from tank UTI )", 7, 10, 0, StringComparingMode.Contains)]
    public string DailyCrudeOil { get; set; }

    [Column("Daily (Barrel) - Process", 13, 16, 0, StringComparingMode.Contains)]
    public string DailyProducedWaterProcess { get; set; }

    /// <summary>
    /// Shares the first number 1 with DailyGasExport and MoistureContent, but its range runs from 1
    /// to 7 instead of 1 to 5.
    /// </summary>
    [Column("Daily Gas To Flare (MMscf)", 1, 7, 0, StringComparingMode.Contains)]
    public string DailyGasToFlare { get; set; }

    /// <summary>
    /// The label keeps the parenthesised tag pair exactly as written.
    /// </summary>
    [Column("Daily Fuel Gas Consumption (45FE7751 - 45FT5004) (MMscf)", 9, 16, 0, StringComparingMode.Contains)]
    public string DailyFuelGasConsumption { get; set; }

    [Column("Moisture Content (lb/MMscf)", 1, 5, 0, StringComparingMode.Contains)]
    public string MoistureContent { get; set; }
}
