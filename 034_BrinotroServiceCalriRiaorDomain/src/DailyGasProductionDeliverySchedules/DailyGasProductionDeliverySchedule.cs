using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasProductionDeliverySchedules;

/// <summary>
/// One day's row of a gas delivery schedule; every column is read by position from column 1 to 6,
/// since the empty column names carry no header text.
/// </summary>
public class DailyGasProductionDeliverySchedule
{
    public DailyGasProductionDeliverySchedule()
    {
    }

    /// <summary>
    /// Kept as the raw cell text; no date parsing is done here.
    /// </summary>
    [Column(columnName: "", columnPosition: 1, applyTo: 1, titleRowCount: 1, stringComparingMode: StringComparingMode.Contains, childRowPosition: -1)]
    public string? Date { get; set; }

    [Column(columnName: "", columnPosition: 2, applyTo: 2, titleRowCount: 1, stringComparingMode: StringComparingMode.Contains, childRowPosition: -1)]
    public string? TotalGas { get; set; }

    [Column(columnName: "", columnPosition: 3, applyTo: 3, titleRowCount: 1, stringComparingMode: StringComparingMode.Contains, childRowPosition: -1)]
    public string? HIP { get; set; }

    [Column(columnName: "", columnPosition: 4, applyTo: 4, titleRowCount: 1, stringComparingMode: StringComparingMode.Contains, childRowPosition: -1)]
    public string? FPSO { get; set; }

    [Column(columnName: "", columnPosition: 5, applyTo: 5, titleRowCount: 1, stringComparingMode: StringComparingMode.Contains, childRowPosition: -1)]
    public string? Revision { get; set; }

    [Column(columnName: "", columnPosition: 6, applyTo: 6, titleRowCount: 1, stringComparingMode: StringComparingMode.Contains, childRowPosition: -1)]
    public string? Remark { get; set; }
}
