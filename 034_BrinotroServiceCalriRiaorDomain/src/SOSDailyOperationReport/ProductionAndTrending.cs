/*
 * Collects production, venting, water-quality and crude-transfer figures as strings. Each is tied
 * by its Column attribute to a header text in Contains mode. Two argument layouts recur: 0 and 5
 * for the export, crude and pressure entries, and 8 and 13 for the fuel, vent and water entries,
 * with one entry using 14 and 13.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;
namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class ProductionAndTrending
    {
        [Column("Gas Export GPDS Plan MMscf/d(Gas Integrated Monthly Meeting HIP/FPSO)", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? GasExportGPDSPlan { get; set; }

        [Column("Total Helang Gas Export (MMscf)", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? TotalHelangGasExport { get; set; }

        [Column("Helang Condensate Export (BBL/D)", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? HelangCondesateExport { get; set; }

        /// <summary>
        /// The header text keeps two spaces before the unit, exactly as written here.
        /// </summary>
        [Column("Total Helang + FPSO Gas Export  (MMscf)", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? TotalHelangAndFPSOGasExport { get; set; }

        [Column("Water in dew point IB/mmscfd", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? WaterInDewPoint { get; set; }

        /// <summary>
        /// From here the first two arguments change to 8 and 13 for the consumption, vent and water
        /// block.
        /// </summary>
        [Column("Total Fuel Gas Consumption (MMscf)", 8, 13, 0, StringComparingMode.Contains, -1)]
        public string? TotalFuelGasConsumption { get; set; }

        [Column("HP Gas Vent (MMscf/d)", 8, 13, 0, StringComparingMode.Contains, -1)]
        public string? HPGasVent { get; set; }

        [Column("LP Gas Vent (MMscf/d)", 8, 13, 0, StringComparingMode.Contains, -1)]
        public string? LPGasVent { get; set; }

        [Column("Oil in water online analyzer reading (PPM)", 8, 13, 0, StringComparingMode.Contains, -1)]
        public string? OilInWaterOnlineAnalyzerReading { get; set; }

        [Column("Produced Water (bbls/d) 24hrs reading", 8, 13, 0, StringComparingMode.Contains, -1)]
        public string? ProducedWater24hrsReading { get; set; }

        /// <summary>
        /// This property is tied to the header text "11.41Ibs" with first argument 14, the only
        /// entry in the class using that value.
        /// </summary>
        [Column("11.41Ibs", 14, 13, 0, StringComparingMode.Contains, -1)]
        public string? WaterInCondensatePercentage { get; set; }

        [Column("Water In Condensate PPM", 8, 13, 0, StringComparingMode.Contains, -1)]
        public string? WaterInCondensatePPM { get; set; }

        /// <summary>
        /// The layout switches back to 0 and 5 for the crude transfer and pressure entries.
        /// </summary>
        [Column("HIP Crude to FPSO (BBL/D)", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? HIPCrudeToFPSO { get; set; }

        [Column("LWP Crude to FPSO (BBL/D)", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? LWPCrudeToFPSO { get; set; }

        [Column("Cumulative HIP Condy Divert to FPSO (bbl)", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? CumulativeHIPCondyDivertToFPSO { get; set; }

        /// <summary>
        /// The header text names the export line pressure tag even though the property is called
        /// TrunkLinePressure.
        /// </summary>
        [Column("Export Line Pressure PI-2908 (barg)", 0, 5, 0, StringComparingMode.Contains, -1)]
        public string? TrunkLinePressure { get; set; }
    }
}
