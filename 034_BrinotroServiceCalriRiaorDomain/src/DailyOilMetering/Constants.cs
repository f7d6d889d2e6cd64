/*
 * Holds the exact header and label strings of a daily oil metering report, together with a Section
 * enum for its blocks. The captions carry their units in the text, covering mass, standard and
 * gross volume, pressure, temperature, densities, meter factors and flow rates. Many come in
 * several spellings, such as Std or Standard, ³ or 3, and with or without a hyphen, so matching
 * any form needs every variant.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering
{
    public static class Constants
    {
        public const string EOD1 = "Daily Report EOD 1";

        public const string CurrentData = "CurrentData";

        public const string DailyTotals = "DailyTotals";

        public const string CumulativeTotals = "CumulativeTotals";

        public const string CurrentProcessData = "CurrentProcessData";

        public const string FlowWeightedData = "FlowWeightedData";

        public const string CurrentDay = "CurrentDay";

        public const string PreviousDay = "PreviousDay";

        public const string StdVolumeFlowrates = "StdVolumeflowrates";

        public const string StandardVolumeFlowrates = "StandardVolumeflowrates";

        public const string Masst = "Masst";

        public const string StdVolumeSm = "StdVolumeSm³";

        public const string StdVolumeSm3 = "StdVolumeSm3";

        public const string StandardVolumeSm = "StandardVolumeSm³";

        public const string StandardVolumeSm3 = "StandardVolumeSm3";

        /// <summary>
        /// Barrel volume in both the Std and Standard spellings; unlike the metric volume captions,
        /// it has no ³ or 3 variant.
        /// </summary>
        public const string StdVolumebbl = "StdVolumebbl";

        public const string StandardVolumebbl = "StandardVolumebbl";

        public const string GrossVolumem = "GrossVolumem³";

        public const string GrossVolumem3 = "GrossVolumem3";

        public const string StreamStatus = "StreamStatus";

        public const string Massth = "Masst/h";

        public const string StdVolumeSmh = "StdVolumeSm³/h";

        public const string StdVolumeSm3h = "StdVolumeSm3/h";

        public const string StandardVolumeSmh = "StandardVolumeSm³/h";

        public const string StandardVolumeSm3h = "StandardVolumeSm3/h";

        public const string GrossVolumemh = "GrossVolumem³/h";

        public const string GrossVolumem3h = "GrossVolumem3/h";

        public const string Pressurebarg = "Pressurebarg";

        public const string TemperatureC = "Temperature°C";

        public const string MeterDensitykgm = "MeterDensitykg/m³";

        public const string MeterDensitykgm3 = "MeterDensitykg/m3";

        public const string BaseDensitykgSm = "BaseDensitykg/Sm³";

        public const string BaseDensitykgSm3 = "BaseDensitykg/Sm3";

        /// <summary>
        /// The four K-factor captions cover both hyphenations and both the ³ and 3 spellings; the
        /// M-factor pair below differs only by the hyphen.
        /// </summary>
        public const string Kfactorplsm = "Kfactorpls/m³";

        public const string KFactorplsm = "K-Factorpls/m³";

        public const string Kfactorplsm3 = "Kfactorpls/m3";

        public const string KFactorplsm3 = "K-Factorpls/m3";

        public const string Mfactor = "Mfactor";

        public const string MFactor = "M-Factor";

        /// <summary>
        /// Per-day flow captions in both the Std and Standard forms and both the ³ and 3 forms; the
        /// daily average, minimum and maximum captions below carry no prefix and come only in ³ and
        /// 3 forms.
        /// </summary>
        public const string StdVolumeSmd = "StdVolumeSm³/d";

        public const string StdVolumeSm3d = "StdVolumeSm3/d";

        public const string StandardVolumeSmd = "StandardVolumeSm³/d";

        public const string StandardVolumeSm3d = "StandardVolumeSm3/d";

        public const string TurbineFrequencyHz = "TurbineFrequencyHz";

        public const string DailyAverageSmd = "DailyAverageSm³/d";

        public const string DailyAverageSm3d = "DailyAverageSm3/d";

        public const string DailyMinimumSmd = "DailyMinimumSm³/d";

        public const string DailyMinimumSm3d = "DailyMinimumSm3/d";

        public const string DailyMaximumSmd = "DailyMaximumSm³/d";

        public const string DailyMaximumSm3d = "DailyMaximumSm3/d";
    }

    /// <summary>
    /// Undefined has value 0 and is therefore the default; this enum has eight members and lacks
    /// the MassComponentTotals and BuyBackAdjustment blocks found in the gas report's Section.
    /// </summary>
    public enum Section
    {
        Undefined,
        CumulativeTotals,
        DailyTotals,
        CurrentProcessData,
        FlowWeightedData,
        CurrentDay,
        PreviousDay,
        StdVolumeFlowrate
    }
}
