/*
 * Flare and vent figures from the summary report, each stored as the string found under its Column
 * label.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOperationalSummaryReport
{
    public class FlareAndVent
    {
        /// <summary>
        /// The labels Flaring and Venting HC are both contained in the label Flaring + Venting HC,
        /// and only these two pass StringComparingMode.Equals.
        /// </summary>
        [Column("Flaring", 1, 5, 0, StringComparingMode.Equals)]
        public string Flaring { get; set; }

        [Column("Venting HC", 1, 5, 0, StringComparingMode.Equals)]
        public string VentingHC { get; set; }

        [Column("Venting CO2", 1, 5)]
        public string VentinCO2 { get; set; }
        [Column("Flaring + Venting HC", 1, 5)]
        public string FlaringAndVentingHC { get; set; }

        [Column("GHG Emission", 1, 5)]
        public string GHGEmission { get; set; }

        [Column("Flare/Vent Limit", 1, 5)]
        public string FlaringAndVentingLimit { get; set; }
    }
}
