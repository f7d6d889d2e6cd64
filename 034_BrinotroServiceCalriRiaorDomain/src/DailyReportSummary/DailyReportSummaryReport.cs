/*
 * Holds one daily summary report as a flat set of string properties, one per figure, with no logic
 * or validation of its own. Most figures come as a triple sharing a stem, with the suffixes _4601,
 * _4602 and _Station, so the same quantity is filled or read three times. Every value is text, so
 * parsing, rounding and unit formatting belong to whatever code fills the object, and an unset
 * property stays null. Groups run in this order: period totals, flow averages, flow-weighted
 * averages, gas composition averages, cumulative totals, GCA rows and total composition
 * calculations.
 */
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.DailyReportSummary
{
    /// <summary>
    /// Has only auto-properties and the implicit parameterless constructor, so a new instance
    /// starts with every value null and is filled one property at a time.
    /// </summary>
    public class DailyReportSummaryReport
    {
        /// <summary>
        /// Kept as plain text; nothing here checks that the path exists or is well formed.
        /// </summary>
        public string FilePath { get; set; }
        /// <summary>
        /// A string rather than a DateTime, so its format is whatever the filler writes, and no
        /// comparison, parsing or time zone handling happens here.
        /// </summary>
        public string Date { get; set; }

        /// <summary>
        /// Nullable, so null stands for no linked workspace file id; HasValue tells the two cases
        /// apart.
        /// </summary>
        public Guid? DailyReportSummaryReportWorkspaceFileId { get; set; }

        /// <summary>
        /// Period totals begin here, one triple per quantity. Nothing in the class ties the
        /// _Station value to the _4601 and _4602 values, so any sum or consistency check between
        /// them is up to the code that fills them.
        /// </summary>
        public string PeriodTotalGrossVolume_4601 { get; set; }
        public string PeriodTotalGrossVolume_4602 { get; set; }
        public string PeriodTotalGrossVolume_Station { get; set; }

        /// <summary>
        /// Standard volume appears twice, as a _Metric and an _Imperial triple, and the two are
        /// stored independently, so any conversion between them is done outside this class.
        /// </summary>
        public string PeriodTotalStandardVolume_Metric_4601 { get; set; }
        public string PeriodTotalStandardVolume_Metric_4602 { get; set; }
        public string PeriodTotalStandardVolume_Metric_Station { get; set; }

        public string PeriodTotalStandardVolume_Imperial_4601 { get; set; }
        public string PeriodTotalStandardVolume_Imperial_4602 { get; set; }
        public string PeriodTotalStandardVolume_Imperial_Station { get; set; }

        /// <summary>
        /// Mass triples carry no unit in their names, unlike the energy triples that follow.
        /// </summary>
        public string PeriodTotalMass_4601 { get; set; }
        public string PeriodTotalMass_4602 { get; set; }
        public string PeriodTotalMass_Station { get; set; }

        /// <summary>
        /// Energy period totals put the unit after the suffix, _GJ here and _MMBTU in the next
        /// triple, so these names break the stem-then-suffix pattern the other groups follow.
        /// </summary>
        public string PeriodTotalEnergy_4601_GJ { get; set; }
        public string PeriodTotalEnergy_4602_GJ { get; set; }
        public string PeriodTotalEnergy_Station_GJ { get; set; }

        public string PeriodTotalEnergy_4601_MMBTU { get; set; }
        public string PeriodTotalEnergy_4602_MMBTU { get; set; }
        public string PeriodTotalEnergy_Station_MMBTU { get; set; }

        /// <summary>
        /// Flow averages repeat the period-total quantities, but energy gets a single triple with
        /// no unit in its name.
        /// </summary>
        public string FlowAveragesGrossVolume_4601 { get; set; }
        public string FlowAveragesGrossVolume_4602 { get; set; }
        public string FlowAveragesGrossVolume_Station { get; set; }

        public string FlowAveragesStandardVolume_Metric_4601 { get; set; }
        public string FlowAveragesStandardVolume_Metric_4602 { get; set; }
        public string FlowAveragesStandardVolume_Metric_Station { get; set; }

        public string FlowAveragesStandardVolume_Imperial_4601 { get; set; }
        public string FlowAveragesStandardVolume_Imperial_4602 { get; set; }
        public string FlowAveragesStandardVolume_Imperial_Station { get; set; }

        public string FlowAveragesMass_4601 { get; set; }
        public string FlowAveragesMass_4602 { get; set; }
        public string FlowAveragesMass_Station { get; set; }

        public string FlowAveragesEnergy_4601 { get; set; }
        public string FlowAveragesEnergy_4602 { get; set; }
        public string FlowAveragesEnergy_Station { get; set; }

        /// <summary>
        /// Flow-weighted averages hold measured conditions and properties rather than amounts; like
        /// every other figure they are stored as text with no range check.
        /// </summary>
        public string FlowWeightedAveragesDifferentialPressure_4601 { get; set; }
        public string FlowWeightedAveragesDifferentialPressure_4602 { get; set; }
        public string FlowWeightedAveragesDifferentialPressure_Station { get; set; }

        public string FlowWeightedAveragesPressure_4601 { get; set; }
        public string FlowWeightedAveragesPressure_4602 { get; set; }
        public string FlowWeightedAveragesPressure_Station { get; set; }

        public string FlowWeightedAveragesTemperature_4601 { get; set; }
        public string FlowWeightedAveragesTemperature_4602 { get; set; }
        public string FlowWeightedAveragesTemperature_Station { get; set; }

        public string FlowWeightedAveragesLineDensity_4601 { get; set; }
        public string FlowWeightedAveragesLineDensity_4602 { get; set; }
        public string FlowWeightedAveragesLineDensity_Station { get; set; }

        public string FlowWeightedAveragesBaseDensity_4601 { get; set; }
        public string FlowWeightedAveragesBaseDensity_4602 { get; set; }
        public string FlowWeightedAveragesBaseDensity_Station { get; set; }

        public string FlowWeightedAveragesHeatingValue_4601 { get; set; }
        public string FlowWeightedAveragesHeatingValue_4602 { get; set; }
        public string FlowWeightedAveragesHeatingValue_Station { get; set; }

        /// <summary>
        /// Gas composition averages list one triple per component, ten components in all, each
        /// spelled out in the name; the butane and pentane variants use a lowercase i or n prefix,
        /// for example GasCompositionAveragesiButane_4601.
        /// </summary>
        public string GasCompositionAveragesMethane_4601 { get; set; }
        public string GasCompositionAveragesMethane_4602 { get; set; }
        public string GasCompositionAveragesMethane_Station { get; set; }

        public string GasCompositionAveragesEthane_4601 { get; set; }
        public string GasCompositionAveragesEthane_4602 { get; set; }
        public string GasCompositionAveragesEthane_Station { get; set; }

        public string GasCompositionAveragesPropane_4601 { get; set; }
        public string GasCompositionAveragesPropane_4602 { get; set; }
        public string GasCompositionAveragesPropane_Station { get; set; }

        public string GasCompositionAveragesiButane_4601 { get; set; }
        public string GasCompositionAveragesiButane_4602 { get; set; }
        public string GasCompositionAveragesiButane_Station { get; set; }

        public string GasCompositionAveragesnButane_4601 { get; set; }
        public string GasCompositionAveragesnButane_4602 { get; set; }
        public string GasCompositionAveragesnButane_Station { get; set; }

        public string GasCompositionAveragesiPentane_4601 { get; set; }
        public string GasCompositionAveragesiPentane_4602 { get; set; }
        public string GasCompositionAveragesiPentane_Station { get; set; }

        public string GasCompositionAveragesnPentane_4601 { get; set; }
        public string GasCompositionAveragesnPentane_4602 { get; set; }
        public string GasCompositionAveragesnPentane_Station { get; set; }

        public string GasCompositionAveragesHexaneplus_4601 { get; set; }
        public string GasCompositionAveragesHexaneplus_4602 { get; set; }
        public string GasCompositionAveragesHexaneplus_Station { get; set; }

        public string GasCompositionAveragesNitrogen_4601 { get; set; }
        public string GasCompositionAveragesNitrogen_4602 { get; set; }
        public string GasCompositionAveragesNitrogen_Station { get; set; }

        public string GasCompositionAveragesCarbonDioxide_4601 { get; set; }
        public string GasCompositionAveragesCarbonDioxide_4602 { get; set; }
        public string GasCompositionAveragesCarbonDioxide_Station { get; set; }

        /// <summary>
        /// Cumulative totals mirror the period-total quantities, except that energy comes only in
        /// the _GJ unit and this group has no _MMBTU triple.
        /// </summary>
        public string CumulativeTotalsGrossVolume_4601 { get; set; }
        public string CumulativeTotalsGrossVolume_4602 { get; set; }
        public string CumulativeTotalsGrossVolume_Station { get; set; }

        public string CumulativeTotalsStandardVolume_Metric_4601 { get; set; }
        public string CumulativeTotalsStandardVolume_Metric_4602 { get; set; }
        public string CumulativeTotalsStandardVolume_Metric_Station { get; set; }

        public string CumulativeTotalsStandardVolume_Imperial_4601 { get; set; }
        public string CumulativeTotalsStandardVolume_Imperial_4602 { get; set; }
        public string CumulativeTotalsStandardVolume_Imperial_Station { get; set; }

        public string CumulativeTotalsMass_4601 { get; set; }
        public string CumulativeTotalsMass_4602 { get; set; }
        public string CumulativeTotalsMass_Station { get; set; }

        public string CumulativeTotalsEnergy_4601_GJ { get; set; }
        public string CumulativeTotalsEnergy_4602_GJ { get; set; }
        public string CumulativeTotalsEnergy_Station_GJ { get; set; }

        /// <summary>
        /// GCA rows break the triple pattern: for each token, _4601 and _4602 each have a _Mass and
        /// a _MassTotal property, and the station has one property with neither ending, giving five
        /// properties per token.
        /// </summary>
        public string GCA_C1_4601_Mass { get; set; }
        public string GCA_C1_4601_MassTotal { get; set; }

        public string GCA_C1_4602_Mass { get; set; }
        public string GCA_C1_4602_MassTotal { get; set; }

        /// <summary>
        /// The single station value follows the two per-suffix pairs for each token, and its name
        /// does not say whether it holds a mass or a mass total.
        /// </summary>
        public string GCA_C1_Station { get; set; }

        public string GCA_C2_4601_Mass { get; set; }
        public string GCA_C2_4601_MassTotal { get; set; }

        public string GCA_C2_4602_Mass { get; set; }
        public string GCA_C2_4602_MassTotal { get; set; }

        public string GCA_C2_Station { get; set; }

        public string GCA_C3_4601_Mass { get; set; }
        public string GCA_C3_4601_MassTotal { get; set; }

        public string GCA_C3_4602_Mass { get; set; }
        public string GCA_C3_4602_MassTotal { get; set; }

        public string GCA_C3_Station { get; set; }

        /// <summary>
        /// Tokens keep their exact case and prefix, such as iC4 and nC4; C# property names are
        /// case-sensitive, so GCA_IC4_4601_Mass would be a different, nonexistent member.
        /// </summary>
        public string GCA_iC4_4601_Mass { get; set; }
        public string GCA_iC4_4601_MassTotal { get; set; }

        public string GCA_iC4_4602_Mass { get; set; }
        public string GCA_iC4_4602_MassTotal { get; set; }

        public string GCA_iC4_Station { get; set; }

        public string GCA_nC4_4601_Mass { get; set; }
        public string GCA_nC4_4601_MassTotal { get; set; }

        public string GCA_nC4_4602_Mass { get; set; }
        public string GCA_nC4_4602_MassTotal { get; set; }

        public string GCA_nC4_Station { get; set; }

        public string GCA_iC5_4601_Mass { get; set; }
        public string GCA_iC5_4601_MassTotal { get; set; }

        public string GCA_iC5_4602_Mass { get; set; }
        public string GCA_iC5_4602_MassTotal { get; set; }

        public string GCA_iC5_Station { get; set; }

        public string GCA_nC5_4601_Mass { get; set; }
        public string GCA_nC5_4601_MassTotal { get; set; }

        public string GCA_nC5_4602_Mass { get; set; }
        public string GCA_nC5_4602_MassTotal { get; set; }

        public string GCA_nC5_Station { get; set; }

        /// <summary>
        /// The GCA token list runs further than the gas composition averages, through nC6 to nC10,
        /// giving fourteen component tokens before Total and C5Plus.
        /// </summary>
        public string GCA_nC6_4601_Mass { get; set; }
        public string GCA_nC6_4601_MassTotal { get; set; }

        public string GCA_nC6_4602_Mass { get; set; }
        public string GCA_nC6_4602_MassTotal { get; set; }

        public string GCA_nC6_Station { get; set; }

        public string GCA_nC7_4601_Mass { get; set; }
        public string GCA_nC7_4601_MassTotal { get; set; }

        public string GCA_nC7_4602_Mass { get; set; }
        public string GCA_nC7_4602_MassTotal { get; set; }

        public string GCA_nC7_Station { get; set; }

        public string GCA_nC8_4601_Mass { get; set; }
        public string GCA_nC8_4601_MassTotal { get; set; }

        public string GCA_nC8_4602_Mass { get; set; }
        public string GCA_nC8_4602_MassTotal { get; set; }

        public string GCA_nC8_Station { get; set; }

        public string GCA_nC9_4601_Mass { get; set; }
        public string GCA_nC9_4601_MassTotal { get; set; }

        public string GCA_nC9_4602_Mass { get; set; }
        public string GCA_nC9_4602_MassTotal { get; set; }

        public string GCA_nC9_Station { get; set; }

        public string GCA_nC10_4601_Mass { get; set; }
        public string GCA_nC10_4601_MassTotal { get; set; }

        public string GCA_nC10_4602_Mass { get; set; }
        public string GCA_nC10_4602_MassTotal { get; set; }

        public string GCA_nC10_Station { get; set; }

        public string GCA_N2_4601_Mass { get; set; }
        public string GCA_N2_4601_MassTotal { get; set; }

        public string GCA_N2_4602_Mass { get; set; }
        public string GCA_N2_4602_MassTotal { get; set; }

        public string GCA_N2_Station { get; set; }

        public string GCA_CO2_4601_Mass { get; set; }
        public string GCA_CO2_4601_MassTotal { get; set; }

        public string GCA_CO2_4602_Mass { get; set; }
        public string GCA_CO2_4602_MassTotal { get; set; }

        public string GCA_CO2_Station { get; set; }

        /// <summary>
        /// Total is a row of the same five-property shape; the class does not compute it from the
        /// component rows, so it stays null until something sets it.
        /// </summary>
        public string GCA_Total_4601_Mass { get; set; }
        public string GCA_Total_4601_MassTotal { get; set; }

        public string GCA_Total_4602_Mass { get; set; }
        public string GCA_Total_4602_MassTotal { get; set; }

        public string GCA_Total_Station { get; set; }

        /// <summary>
        /// C5Plus follows Total as another five-property row, with no computed link in this class
        /// to the nC5 to nC10 rows above.
        /// </summary>
        public string GCA_C5Plus_4601_Mass { get; set; }
        public string GCA_C5Plus_4601_MassTotal { get; set; }

        public string GCA_C5Plus_4602_Mass { get; set; }
        public string GCA_C5Plus_4602_MassTotal { get; set; }

        public string GCA_C5Plus_Station { get; set; }

        /// <summary>
        /// Total composition calculations name the group, then the unit, then the suffix, for
        /// example TotalCompositionCalculation_C1C4_Tonne_4601, the reverse of the energy triples
        /// where the unit comes last.
        /// </summary>
        public string TotalCompositionCalculation_C1C4_Tonne_4601 { get; set; }

        public string TotalCompositionCalculation_C1C4_Tonne_4602 { get; set; }

        public string TotalCompositionCalculation_C1C4_Tonne_Station { get; set; }

        public string TotalCompositionCalculation_C1C4_GJ_4601 { get; set; }

        public string TotalCompositionCalculation_C1C4_GJ_4602 { get; set; }

        public string TotalCompositionCalculation_C1C4_GJ_Station { get; set; }

        /// <summary>
        /// C1C4 has five unit triples: Tonne, GJ, MMBtu, kSm3 and MMscf. MMBtu here is mixed case,
        /// unlike MMBTU in the energy groups, so the two spellings are not interchangeable.
        /// </summary>
        public string TotalCompositionCalculation_C1C4_MMBtu_4601 { get; set; }

        public string TotalCompositionCalculation_C1C4_MMBtu_4602 { get; set; }

        public string TotalCompositionCalculation_C1C4_MMBtu_Station { get; set; }

        public string TotalCompositionCalculation_C1C4_kSm3_4601 { get; set; }

        public string TotalCompositionCalculation_C1C4_kSm3_4602 { get; set; }

        public string TotalCompositionCalculation_C1C4_kSm3_Station { get; set; }

        public string TotalCompositionCalculation_C1C4_MMscf_4601 { get; set; }

        public string TotalCompositionCalculation_C1C4_MMscf_4602 { get; set; }

        public string TotalCompositionCalculation_C1C4_MMscf_Station { get; set; }

        /// <summary>
        /// C5Plus has three unit triples, Tonne, kSm3 and Stb, and no energy units, so it has fewer
        /// properties than the C1C4 group.
        /// </summary>
        public string TotalCompositionCalculation_C5Plus_Tonne_4601 { get; set; }

        public string TotalCompositionCalculation_C5Plus_Tonne_4602 { get; set; }

        public string TotalCompositionCalculation_C5Plus_Tonne_Station { get; set; }

        public string TotalCompositionCalculation_C5Plus_kSm3_4601 { get; set; }

        public string TotalCompositionCalculation_C5Plus_kSm3_4602 { get; set; }

        public string TotalCompositionCalculation_C5Plus_kSm3_Station { get; set; }

        /// <summary>
        /// Stb is the last triple in the class; a new figure added in this pattern needs all three
        /// suffixed properties.
        /// </summary>
        public string TotalCompositionCalculation_C5Plus_Stb_4601 { get; set; }

        public string TotalCompositionCalculation_C5Plus_Stb_4602 { get; set; }

        public string TotalCompositionCalculation_C5Plus_Stb_Station { get; set; }
    }
}
