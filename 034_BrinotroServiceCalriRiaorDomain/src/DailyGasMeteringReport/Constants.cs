/*
 * Holds the exact header and label strings of a daily gas metering report, together with a Section
 * enum that names its blocks. The values read as row and column captions with their units written
 * into the text, such as mass in t, standard volume in Skm³, energy in GJ or MBtu, and per-hour or
 * per-day rates. Many captions appear twice, once with a superscript ³ and once with a plain 3.
 * Some also appear in more than one spelling of the same word, so matching either form of a
 * caption needs every constant for it.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public static class Constants
    {
        /// <summary>
        /// Report title string, identical to the one in the oil metering constants; the two are
        /// separate fields, so changing one leaves the other as it is.
        /// </summary>
        public const string EOD1 = "Daily Report EOD 1";

        public const string CurrentData = "CurrentData";

        public const string DailyTotals = "DailyTotals";

        public const string CumulativeTotals = "CumulativeTotals";

        public const string BuyBackAdjustment = "BuyBackAdjustment";

        public const string CurrentProcessData = "CurrentProcessData";

        public const string FlowWeightedData = "FlowWeightedData";

        public const string CurrentDay = "CurrentDay";

        public const string PreviousDay = "PreviousDay";

        /// <summary>
        /// This and StandardVolumeFlowrates differ only in the Std or Standard prefix; both end in
        /// a lowercase "flowrates", so a case-sensitive match against "Flowrates" fails.
        /// </summary>
        public const string StdVolumeFlowrates = "StdVolumeflowrates";

        public const string StandardVolumeFlowrates = "StandardVolumeflowrates";

        /// <summary>
        /// The value is "MassComponentTotals", not the field name, and it matches the Section
        /// member of that name.
        /// </summary>
        public const string MassComponentData = "MassComponentTotals";

        public const string Masst = "Masst";

        /// <summary>
        /// Abbreviated to "StdVol" here, while the per-hour and per-day captions below spell out
        /// "StdVolume".
        /// </summary>
        public const string StdVolumeSkm = "StdVolSkm³";

        public const string StdVolumeSkm3 = "StdVolSkm3";

        public const string EnergyGJ = "EnergyGJ";

        public const string MassC1C4t = "Mass(C1-C4)t";

        public const string MassC5PLust = "Mass(C5+)t";

        public const string MassC5PLuskg = "Mass(C5+)kg";

        public const string StdVolumeC1C4Skm = "StdVol(C1-C4)Skm³";

        public const string StdVolumeC1C4Skm3 = "StdVol(C1-C4)Skm3";

        /// <summary>
        /// The C5+ standard volume exists under both the "StdVolume" and "StdVol" prefixes, each
        /// with a ³ and a 3 form, which gives four strings for one quantity.
        /// </summary>
        public const string StdVolumeC5PlusSkm = "StdVolume(C5+)Skm³";

        public const string StdVolumeC5PlusSkm3 = "StdVolume(C5+)Skm3";

        public const string StdVolC5PlusSkm = "StdVol(C5+)Skm³";

        public const string StdVolC5PlusSkm3 = "StdVol(C5+)Skm3";

        public const string LiqStdVolumeC5PlusSm = "LiqStdVol(C5+)Sm³";

        public const string LiqStdVolumeC5PlusSm3 = "LiqStdVol(C5+)Sm3";

        public const string LiqStdVolumeC5Plusbbl = "LiqStdVol(C5+)bbl";

        public const string EnergyC1C4GJ = "Energy(C1-C4)GJ";

        public const string EnergyC1C4MBtu = "Energy(C1-C4)MBtu";

        public const string EnergyC5PlusGJ = "Energy(C5+)GJ";

        public const string EnergyC5PlusMBtu = "Energy(C5+)MBtu";

        public const string Station = "Station";

        public const string BuyBack = "BuyBack";

        public const string Net = "Net";

        public const string StreamStatus = "StreamStatus";

        public const string Massth = "Masst/h";

        public const string StdVolumeSkmh = "StdVolumeSkm³/h";

        public const string StdVolumeSkm3h = "StdVolumeSkm3/h";

        public const string StandardVolumeSkm3h = "StandardVolumeSkm3/h";

        public const string EnergyGJh = "EnergyGJ/h";

        public const string Pressurebarg = "Pressurebarg";

        public const string TemperatureC = "Temperature°C";

        public const string InuseDensitykgm = "InuseDensitykg/m³";

        public const string InuseDensitykgm3 = "InuseDensitykg/m3";

        public const string BaseDensitykgSm = "BaseDensitykg/Sm³";

        public const string BaseDensitykgSm3 = "BaseDensitykg/Sm3";

        public const string CVMJkg = "CVMJ/kg";

        public const string RelativeDensity = "RelativeDensity";

        public const string DiffPress = "DiffPressmbar";

        public const string StdVolumeSkmd = "StdVolumeSkm³/d";

        public const string StdVolumeSkm3d = "StdVolumeSkm3/d";

        public const string DailyAverageSkmd = "DailyAverageSkm³/d";

        public const string DailyAverageSkm3d = "DailyAverageSkm3/d";

        public const string DailyMinimumSkmd = "DailyMinimumSkm³/d";

        public const string DailyMinimumSkm3d = "DailyMinimumSkm3/d";

        public const string DailyMaximumSkmd = "DailyMaximumSkm³/d";

        public const string DailyMaximumSkm3d = "DailyMaximumSkm3/d";

        public const string C1C4RateMMSCFd = "C1-C4RateMMSCF/d";

        public const string Methane = "Methane";

        public const string Ethane = "Ethane";

        public const string Propane = "Propane";

        public const string IButane = "I-Butane";

        public const string NButane = "N-Butane";

        public const string NeoPentane = "Neo-Pentane";

        public const string IPentane = "I-Pentane";

        public const string NPentane = "N-Pentane";

        public const string Hexane = "Hexane";

        public const string Heptane = "Heptane";

        public const string Octane = "Octane";

        public const string Nonane = "Nonane";

        public const string Decane = "Decane";

        public const string Nitrogen = "Nitrogen";

        public const string CarbonDioxide = "CarbonDioxide";

        public const string Pentanes = "Pentanes+";
    }

    /// <summary>
    /// Undefined comes first and so has value 0, the default of an unset Section field; the other
    /// members follow in declaration order, so inserting a member renumbers every one after it.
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
        StdVolumeFlowrate,
        MassComponentTotals,
        BuyBackAdjustment
    }
}
