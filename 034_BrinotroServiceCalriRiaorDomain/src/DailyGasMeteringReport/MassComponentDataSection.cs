/*
 * Holds the per-component mass rows of a daily report, one MassComponentData for each named
 * hydrocarbon and for carbon dioxide and nitrogen. Every row is created on construction, so a
 * reader can fill any component without null checks.
 */
namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public class MassComponentDataSection
    {
        public MassComponentData Methane { get; set; } = new MassComponentData();
        public MassComponentData Ethane { get; set; } = new MassComponentData();
        public MassComponentData Propane { get; set; } = new MassComponentData();
        public MassComponentData IButane { get; set; } = new MassComponentData();
        public MassComponentData NButane { get; set; } = new MassComponentData();
        public MassComponentData IPentane { get; set; } = new MassComponentData();
        public MassComponentData NPentane { get; set; } = new MassComponentData();
        public MassComponentData NeoPentane { get; set; } = new MassComponentData();
        public MassComponentData Hexane { get; set; } = new MassComponentData();
        public MassComponentData Heptane { get; set; } = new MassComponentData();
        public MassComponentData Octane { get; set; } = new MassComponentData();
        public MassComponentData Nonane { get; set; } = new MassComponentData();
        public MassComponentData Decane { get; set; } = new MassComponentData();
        public MassComponentData CarbonDioxide { get; set; } = new MassComponentData();
        public MassComponentData Nitrogen { get; set; } = new MassComponentData();
        /// <summary>
        /// Pentanes is a row of its own beside IPentane, NPentane and NeoPentane; nothing here sums
        /// those three into it.
        /// </summary>
        public MassComponentData Pentanes { get; set; } = new MassComponentData();
    }
}
