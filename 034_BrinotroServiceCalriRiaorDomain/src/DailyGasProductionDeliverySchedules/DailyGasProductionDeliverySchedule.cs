/*
 * Holds one row of a gas production delivery schedule as six nullable string properties, each
 * tagged with a Column attribute from the Excels namespace that maps it to a spreadsheet position.
 * Values stay as text, so any date or number parsing is left to callers.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasProductionDeliverySchedules;

public class DailyGasProductionDeliverySchedule
{
    public DailyGasProductionDeliverySchedule()
    {
    }

    /// <summary>
    /// Column and value positions run 1 through 6 across the six properties in declaration order.
    /// The valueRowOffset of 1 differs from the 0 used for Month on the monthly schedule, and all
    /// other arguments match.
    /// </summary>
    [Column(columnName: "", columnLocation: 1, valueLocation: 1, valueRowOffset: 1, stringComparingMode: StringComparingMode.Contains, rowLocation: -1)]
    public string? Date { get; set; }

    [Column(columnName: "", columnLocation: 2, valueLocation: 2, valueRowOffset: 1, stringComparingMode: StringComparingMode.Contains, rowLocation: -1)]
    public string? TotalGas { get; set; }

    [Column(columnName: "", columnLocation: 3, valueLocation: 3, valueRowOffset: 1, stringComparingMode: StringComparingMode.Contains, rowLocation: -1)]
    public string? HIP { get; set; }

    [Column(columnName: "", columnLocation: 4, valueLocation: 4, valueRowOffset: 1, stringComparingMode: StringComparingMode.Contains, rowLocation: -1)]
    public string? FPSO { get; set; }

    [Column(columnName: "", columnLocation: 5, valueLocation: 5, valueRowOffset: 1, stringComparingMode: StringComparingMode.Contains, rowLocation: -1)]
    public string? Revision { get; set; }

    [Column(columnName: "", columnLocation: 6, valueLocation: 6, valueRowOffset: 1, stringComparingMode: StringComparingMode.Contains, rowLocation: -1)]
    public string? Remark { get; set; }
}
