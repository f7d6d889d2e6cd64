/*
 * Holds the captions of a daily summary report in two forms. Constants keeps the display text with
 * spaces, such as "Period Total" and "Methane (C1)", while ConstantsGoogle holds the same captions
 * without spaces, such as "PeriodTotal" and "Methane(C1)". A Section enum names the report's
 * blocks. A caption read with its spaces equals only the first set, except where both sets hold
 * the same text.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyReportSummary
{
    public static class Constants
    {
        public const string DailyReportSummaryReport = "DailyReportSummary";

        public const string FPSOHalangMetering = "FPSO Helang Metering";

        /// <summary>
        /// Ends with a space and a colon, so a comparison with this string needs the colon exactly
        /// as written.
        /// </summary>
        public const string StartTime = "Start Time :";

        public const string PeriodTotal = "Period Total";

        public const string FlowAverages = "Flow Averages";

        public const string FlowWeightedAverages = "Flow Weighted Averages";

        public const string GasCompositionAverages = "Gas Composition Averages";

        public const string CumulativeTotals = "Cumulative Totals";

        public const string TotalCompositionCalculation = "Total Composition Calculation";

        public const string GrossVolume = "Gross Volume";

        public const string StandardVolume_Metric = "Standard Volume (Metric)";

        public const string StandardVolume_Imperial = "Standard Volume (Imperial)";

        public const string Mass = "Mass";

        public const string MassPercent = "Mass(%)";

        public const string Energy = "Energy";

        public const string MMBTU = "MMBTU";

        public const string MMscf = "MMscf";

        public const string GJ = "GJ";

        public const string Tonne = "Tonne";

        public const string kSm3 = "kSm3";

        public const string kSm3_2 = "«Sm3";

        /// <summary>
        /// Uses the superscript ³, while kSm3 above uses a plain 3; the same split appears in
        /// ConstantsGoogle.
        /// </summary>
        public const string kgSm3 = "kg/Sm³";

        public const string MJKg = "MJ/kg";

        public const string Stb = "Stb";

        public const string DifferentialPressure = "Differential Pressure";

        public const string Pressure = "Pressure";

        public const string Temperature = "Temperature";

        public const string LineDensity = "Line Density";

        public const string BaseDensity = "Base Density";

        public const string HeatingValue = "Heating Value";

        public const string Total = "Total";

        public const string C1 = "Methane (C1)";

        public const string C2 = "Ethane (C2)";

        public const string C3 = "Propane (C3)";

        public const string IC4 = "i-Butane (iC4)";

        public const string NC4 = "n-Butane (nC4)";

        public const string IC5 = "i-Pentane (iC5)";

        public const string NC5 = "n-Pentane (nC5)";

        public const string NC6 = "n-Hexane (nC6)";

        public const string NC7 = "n-Heptane (nC7)";

        public const string NC8 = "n-Octane (nC8)";

        public const string NC9 = "n-Nonane (nC9)";

        public const string NC10 = "n-Decane (nC10)";

        /// <summary>
        /// C5Plus holds "Pentanes+ (C5+)" and C5_Plus holds the bare "C5+"; the second equals its
        /// ConstantsGoogle counterpart, while the first differs only by the space before the
        /// bracket.
        /// </summary>
        public const string C5Plus = "Pentanes+ (C5+)";

        public const string C6Plus = "Hexaneplus (C6+)";

        public const string N2 = "Nitrogen (N2)";

        public const string CO2 = "Carbon Dioxide (CO2)";

        public const string C1C4 = "C1 - C4";

        public const string C5_Plus = "C5+";
    }

    /// <summary>
    /// The same captions with spaces removed; values that had no space, or that keep one, such as
    /// "Start Time :" and "FPSO Helang Metering", equal their Constants counterparts. This class
    /// also adds FC4601, FC4601_2, FC4602, Station, Component and Percent, which Constants lacks.
    /// </summary>
    public static class ConstantsGoogle
    {
        public const string DailyReportSummaryReport = "DailyReportSummary";

        public const string FPSOHalangMetering = "FPSO Helang Metering";

        public const string StartTime = "Start Time :";

        public const string PeriodTotal = "PeriodTotal";

        public const string FlowAverages = "FlowAverages";

        public const string FlowWeightedAverages = "FlowWeightedAverages";

        public const string GasCompositionAverages = "GasCompositionAverages";

        public const string CumulativeTotals = "CumulativeTotals";

        public const string TotalCompositionCalculation = "TotalCompositionCalculation";

        /// <summary>
        /// FC4601 and FC4601_2 hold different strings, so a comparison meant to accept both forms
        /// has to check each one.
        /// </summary>
        public const string FC4601 = "4601";

        public const string FC4601_2 = "27-FC-4601";

        public const string FC4602 = "4602";

        public const string Station = "Station";

        public const string Component = "Component";

        public const string GrossVolume = "GrossVolume";

        public const string StandardVolume_Metric = "StandardVolume(Metric)";

        public const string StandardVolume_Imperial = "StandardVolume(Imperial)";

        public const string Mass = "Mass";

        public const string MassPercent = "Mass(%)";

        public const string Percent = "%";

        public const string Energy = "Energy";

        public const string MMBTU = "MMBTU";

        public const string MMscf = "MMscf";

        public const string GJ = "GJ";

        public const string Tonne = "Tonne";

        public const string kSm3 = "kSm3";

        public const string kSm3_2 = "«Sm3";

        public const string kgSm3 = "kg/Sm³";

        public const string MJKg = "MJ/kg";

        public const string Stb = "Stb";

        public const string DifferentialPressure = "DifferentialPressure";

        public const string Pressure = "Pressure";

        public const string Temperature = "Temperature";

        public const string LineDensity = "LineDensity";

        public const string BaseDensity = "BaseDensity";

        public const string HeatingValue = "HeatingValue";

        public const string Total = "Total";

        public const string C1 = "Methane(C1)";

        public const string C2 = "Ethane(C2)";

        public const string C3 = "Propane(C3)";

        public const string IC4 = "i-Butane(iC4)";

        public const string NC4 = "n-Butane(nC4)";

        public const string IC5 = "i-Pentane(iC5)";

        public const string NC5 = "n-Pentane(nC5)";

        public const string NC6 = "n-Hexane(nC6)";

        public const string NC7 = "n-Heptane(nC7)";

        public const string NC8 = "n-Octane(nC8)";

        public const string NC9 = "n-Nonane(nC9)";

        public const string NC10 = "n-Decane(nC10)";

        public const string C5Plus = "Pentanes+(C5+)";

        public const string C6Plus = "Hexaneplus(C6+)";

        public const string N2 = "Nitrogen(N2)";

        public const string CO2 = "CarbonDioxide(CO2)";

        /// <summary>
        /// No spaces around the hyphen here, unlike "C1 - C4" in Constants.
        /// </summary>
        public const string C1C4 = "C1-C4";

        public const string C5_Plus = "C5+";
    }
    
    /// <summary>
    /// The values run from 0 in declaration order, so PeriodTotal is the default of an unset field;
    /// GasCompositionAvereageMass has no matching caption in either constants class.
    /// </summary>
    public enum Section
    {
        PeriodTotal,
        FlowAverage,
        FlowWeightedAverage,
        GasCompositionAverage,
        CumulativeTotal,
        GasCompositionAvereageMass,
        TotalCompositionCalculation
    }
}
