/*
 * Holds the values read from one daily oil metering report: the file path, its date, a workspace
 * file id and four extracted sections. Each section starts as a new empty instance, so a fresh
 * report has no null sections until a caller sets one.
 */
using Brinotro.Service.CalriRiaor.Domain.Excels;

namespace Brinotro.Service.CalriRiaor.Domain.DailyOilMetering
{
    public class DailyOilMeteringReport
    {
        public string FilePath { get; set; } = null;
        public string Date { get; set; } = null;
        public Guid? DailyOilMeteringReportWorkspaceFileId { get; set; } = null;
        public ExtractedOilMeteringTotal CumulativeTotals { get; set; } = new ExtractedOilMeteringTotal();
        public ExtractedOilMeteringTotal DailyTotals { get; set; } = new ExtractedOilMeteringTotal();
        public ExtractedCurrentProcessData CurrentProcessData { get; set; } = new ExtractedCurrentProcessData();
        public ExtractedFlowWeightedDataSection FlowWeightedData { get; set; } = new ExtractedFlowWeightedDataSection();
    }
}
