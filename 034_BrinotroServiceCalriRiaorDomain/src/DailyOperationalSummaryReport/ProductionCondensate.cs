/*
 * Condensate production figures as strings. The Daily Actual and Daily Target labels also appear
 * on ProductionCrude and ProductionGas, with the same integer pair 2, 5.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class ProductionCondensate
    {
        [Column("Daily Actual", 2, 5)]
        public string DailyActual { get; set; }

        [Column("Daily Target", 2, 5)]
        public string DailyTarget { get; set; }

        [Column("Monthly Production Target", 2, 5)]
        public string MonthlyProductionTarget { get; set; }
    }
}
