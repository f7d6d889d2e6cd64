/*
 * Holds the current process data section of a daily report as raw strings. Each quantity repeats
 * one pattern: a Unit field, one value for each of streams 1 to 3, and a Station value, so adding
 * a quantity means adding all five fields. Nothing here parses, converts or checks the values, so
 * numeric conversion and unit handling fall to whatever reads them.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public class ExtractedCurrentProcessData
    {
        /// <summary>
        /// Status is the only group without a Unit field or a Station value; it has just the three
        /// per-stream entries.
        /// </summary>
        public string StatusStream1 { get; set; }
        public string StatusStream2 { get; set; }
        public string StatusStream3 { get; set; }

        /// <summary>
        /// One unit string per quantity sits beside its stream and station values; they are linked
        /// only by naming, and nothing in code checks that a unit is present when values are.
        /// </summary>
        public string MassUnit { get; set; }
        public string MassStream1 { get; set; }
        public string MassStream2 { get; set; }
        public string MassStream3 { get; set; }
        public string MassStation { get; set; }

        public string StdVolUnit { get; set; }
        public string StdVolStream1 { get; set; }
        public string StdVolStream2 { get; set; }
        public string StdVolStream3 { get; set; }
        public string StdVolStation { get; set; }

        public string EnergyUnit { get; set; }
        public string EnergyStream1 { get; set; }
        public string EnergyStream2 { get; set; }
        public string EnergyStream3 { get; set; }
        public string EnergyStation { get; set; }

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
    }
}
