/*
 * Holds the section headings of a daily operation report, mostly in capitals and with their
 * numbering such as "1.0" or "8.2", plus a few unnumbered subheadings and one equipment caption.
 * An exact comparison with them needs the text as written, including punctuation and the bracketed
 * time range.
 */
namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public static class Constants
    {
        public const string HSERelatedIssue = "1.0 HSE RELATED ISSUE";

        public const string ProductionAndTrending = "2.0 PRODUCTION & TRENDING";

        public const string ChemicalInjection = "3.0 CHEMICAL INJECTION";

        public const string CorrosionInhibitorMEC1310A = "CORROSION INHIBITOR MEC 1310A";

        public const string WellheadParameter = "4.0 WELLHEAD PARAMETER (2400HRS TO 2400HRS)";

        public const string LWPWellheadParameter = "LWP WELLHEAD PARAMETERS (2400HRS TO 2400HRS)";

        /// <summary>
        /// Wellhead and WellHeadAndDesanderActivities hold the same text, so either one serves for
        /// the same match.
        /// </summary>
        public const string Wellhead = "Wellhead Activity Helang & Layang / Desander Activities";

        public const string GasCompression = "6.0 GAS COMPRESSION";

        public const string GasCompressorThroughput = "6.1 GAS COMPRESSOR THROUGHPUT (midnight)";

        public const string CondensateSystem = "CONDENSATE SYSTEM";

        public const string GasCondensateMeteringSystem = "8.0 GAS & CONDENSATE METERING SYSTEM";

        public const string GasMetering = "8.1 GAS METERING";

        public const string CondensateMetering = "8.2 CONDENSATE METERING";

        public const string GlycolRegenerationSystem = "9.0 GLYCOL REGENERATION SYSTEM";

        public const string PowerGeneration = "10.0 POWER GENERATION";

        /// <summary>
        /// Unlike the numbered headings around it, this value is an equipment caption.
        /// </summary>
        public const string Utility = "A-8800 Hypochlorite Generator";

        public const string CoolingMediumSystem = "13.0 COOLING MEDIUM SYSTEM";

        public const string ProducedWaterSeparationSystem = "14.0 PRODUCED WATER SEPARATION SYSTEM";

        public const string WellHeadAndDesanderActivities = "Wellhead Activity Helang & Layang / Desander Activities";
    }
}
