/*
 * Groups one month's daily schedule rows under a Month label, which is mapped through a Column
 * attribute at position 1.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasProductionDeliverySchedules;

public class MonthlyGasProductionDeliverySchedule
{
    public MonthlyGasProductionDeliverySchedule()
    {
    }

    [Column(columnName: "", columnLocation: 1, valueLocation: 1, valueRowOffset: 0, stringComparingMode: StringComparingMode.Contains, rowLocation: -1)]
    public string? Month { get; set; }

    /// <summary>
    /// Starts as an empty list, so callers can add rows without checking for null.
    /// </summary>
    public ICollection<DailyGasProductionDeliverySchedule> DailyGasProductionDeliverySchedules { get; set; } = new List<DailyGasProductionDeliverySchedule>();
}
