/*
 * Gas production figures, stored as strings under labelled Column attributes. Gas shares the Daily
 * Actual, Daily Target, YTD Actual, YEP Actual and Yearly Target Letter labels with
 * ProductionCrude. In place of the crude-only fields, it adds Moisture Content and Well Gas
 * Production.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;
using Brinotro.Service.CalriRiaor.Domain.Excels;
using Newtonsoft.Json;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class ProductionGas
    {
        [Column("Daily Actual", 2, 5)]
        public string DailyActual { get; set; }

        [Column("Daily Target", 2, 5)]
        public string DailyTarget { get; set; }

        [Column("Moisture Content", 2, 5)]
        public string MoistureContent { get; set; }

        [Column("Well Gas Production", 2, 5)]
        public string WellGasProduction { get; set; }

        [Column("YTD Actual", 2, 5)]
        public string YTDActual { get; set; }

        [Column("YEP Actual", 2, 5)]
        public string YEPActual { get; set; }

        [Column("Yearly Target Letter", 2, 5)]
        public string YearlyTargetLetter { get; set; }
    }
}
