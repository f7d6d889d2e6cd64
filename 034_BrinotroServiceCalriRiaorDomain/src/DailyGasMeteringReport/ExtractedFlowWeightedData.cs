/*
 * Holds one day's flow-weighted values as text, used by ExtractedFlowWeightedDataSection for both
 * the current and the previous day. It follows the same Unit, Stream1 to Stream3, Station layout
 * as ExtractedCurrentProcessData but has no status, mass or energy groups, and its groups come in
 * a different order. Values are not parsed or checked here.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public class ExtractedFlowWeightedData
    {
        /// <summary>
        /// Property names match those in ExtractedCurrentProcessData for every group the two
        /// classes share, so values can be copied between them by name.
        /// </summary>
        public string PressureUnit { get; set; }
        public string PressureStream1 { get; set; }
        public string PressureStream2 { get; set; }
        public string PressureStream3 { get; set; }
        public string PressureStation { get; set; }

        public string TemperatureUnit { get; set; }
        public string TemperatureStream1 { get; set; }
        public string TemperatureStream2 { get; set; }
        public string TemperatureStream3 { get; set; }
        public string TemperatureStation { get; set; }

        public string InUseDensityUnit { get; set; }
        public string InUseDensityStream1 { get; set; }
        public string InUseDensityStream2 { get; set; }
        public string InUseDensityStream3 { get; set; }
        public string InUseDensityStation { get; set; }

        public string BaseDensityUnit { get; set; }
        public string BaseDensityStream1 { get; set; }
        public string BaseDensityStream2 { get; set; }
        public string BaseDensityStream3 { get; set; }
        public string BaseDensityStation { get; set; }

        public string CVUnit { get; set; }
        public string CVStream1 { get; set; }
        public string CVStream2 { get; set; }
        public string CVStream3 { get; set; }
        public string CVStation { get; set; }

        public string RelativeDensityUnit { get; set; }
        public string RelativeDensityStream1 { get; set; }
        public string RelativeDensityStream2 { get; set; }
        public string RelativeDensityStream3 { get; set; }
        public string RelativeDensityStation { get; set; }

        public string DiffPressUnit { get; set; }
        public string DiffPressStream1 { get; set; }
        public string DiffPressStream2 { get; set; }
        public string DiffPressStream3 { get; set; }
        public string DiffPressStation { get; set; }

        /// <summary>
        /// Standard volume comes last here, whereas in ExtractedCurrentProcessData it follows mass.
        /// </summary>
        public string StdVolUnit { get; set; }
        public string StdVolStream1 { get; set; }
        public string StdVolStream2 { get; set; }
        public string StdVolStream3 { get; set; }
        public string StdVolStation { get; set; }
    }
}
