/*
 * Crude production figures, each kept as the string found under its Column label. Every property
 * here uses the integer pair 2, 5, which this class shares with the other production classes.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class ProductionCrude
    {
        [Column("Daily Actual", 2, 5)]
        public string DailyActual { get; set; }

        [Column("Daily Target", 2, 5)]
        public string DailyTarget { get; set; }

        /// <summary>
        /// The BS&amp;W percentage is kept as text; no conversion to a number happens in this
        /// class.
        /// </summary>
        [Column("BS&W (%)", 2, 5)]
        public string BSAndWPercentage { get; set; }

        [Column("Monthly Production Target", 2, 5)]
        public string MonthlyProductionTarget { get; set; }

        [Column("YTD Actual", 2, 5)]
        public string YTDActual { get; set; }

        [Column("YEP Actual", 2, 5)]
        public string YEPActual { get; set; }

        [Column("Yearly Target Letter", 2, 5)]
        public string YearlyTargetLetter { get; set; }
    }
}
