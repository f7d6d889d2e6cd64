/*
 * Health, safety and environment figures from the summary report, kept as strings rather than
 * parsed numbers, so each value holds whatever text was read. Every property here is located by
 * its Column label with the same integer pair 1, 5.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class HealthSafetyAndEnvironment
    {

        [Column("LOPC 24 HR", 1, 5)]
        public string LOPC24HR { get; set; }

        [Column("Oil in Water/EDQ", 1, 5)]
        public string OilInWaterEDQ { get; set; }

        [Column("Produced Water", 1, 5)]
        public string ProducedWater { get; set; }

        [Column("U-SEE-U-ACT", 1, 5)]
        public string USeeUAct { get; set; }

        [Column("Near Miss", 1, 5)]
        public string NearMiss { get; set; }

        [Column("Loss Time Injury", 1, 5)]
        public string LossTimeInjury { get; set; }

    }
}
