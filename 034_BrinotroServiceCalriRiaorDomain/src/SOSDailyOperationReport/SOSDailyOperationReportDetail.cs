/*
 * Describes one report row: a message identifier with no Column attribute, a day, a time range and
 * twelve section objects. Each section starts as a new instance, so none is null unless it is
 * replaced.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.SOSDailyOperationReport
{
    public class SOSDailyOperationReportDetail
    {
        public string? MessageIdentifier { get; set; }

        /// <summary>
        /// Day and TimeRange carry an empty header text and a final argument of 0 and 1. The
        /// entries in PowerGeneration, ProducedWaterSeparationSystem, ProductionAndTrending and
        /// Utility all use -1 there.
        /// </summary>
        [Column("", 0, 0, 0, StringComparingMode.Contains, 0)]
        public string? Day { get; set; }
        [Column("", 0, 0, 0, StringComparingMode.Contains, 1)]
        public string? TimeRange { get; set; }

        /// <summary>
        /// Creating each section here lets code write into nested properties without a null check.
        /// </summary>
        public HSERelatedIssue HSERelatedIssue { get; set; } = new HSERelatedIssue();
        public ProductionAndTrending ProductionAndTrending { get; set; } = new ProductionAndTrending();
        public ChemicalInjection ChemicalInjection { get; set; } = new ChemicalInjection();
        public WellheadParameter WellheadParameter { get; set; } = new WellheadParameter();
        public GasCompression GasCompression { get; set; } = new GasCompression();
        public GasCompressorThroughput GasCompressorThroughput { get; set; } = new GasCompressorThroughput();
        public CondensateSystem CondensateSystem { get; set; } = new CondensateSystem();
        public GasCondensateMeteringSystem GasCondensateMeteringSystem { get; set; } = new GasCondensateMeteringSystem();
        public GlycolRegenerationSystem GlycolRegenerationSystem { get; set; } = new GlycolRegenerationSystem();
        public PowerGeneration PowerGeneration { get; set; } = new PowerGeneration();
        public ProducedWaterSeparationSystem ProducedWaterSeparationSystem { get; set; } = new ProducedWaterSeparationSystem();
        public Utility Utility { get; set; } = new Utility();
    }
}
