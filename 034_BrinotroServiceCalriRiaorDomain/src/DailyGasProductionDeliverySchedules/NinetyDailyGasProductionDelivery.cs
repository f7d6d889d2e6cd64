/*
 * Bundles three monthly schedules, Firm, Outlook1 and Outlook2, together with a FilePath string.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasProductionDeliverySchedules;

public class NinetyDailyGasProductionDelivery
{
    public NinetyDailyGasProductionDelivery()
    {
    }

    public string? FilePath { get; set; }

    /// <summary>
    /// Each schedule starts as a new empty instance, so it is never null unless a caller assigns
    /// null.
    /// </summary>
    public MonthlyGasProductionDeliverySchedule Firm { get; set; } = new MonthlyGasProductionDeliverySchedule();

    public MonthlyGasProductionDeliverySchedule Outlook1 { get; set; } = new MonthlyGasProductionDeliverySchedule();

    public MonthlyGasProductionDeliverySchedule Outlook2 { get; set; } = new MonthlyGasProductionDeliverySchedule();
}
