/*
 * Holds what is extracted from one daily gas metering report: file path, date, and section objects
 * for cumulative and daily totals, buy-back adjustment, current process data, flow-weighted data
 * and mass components. Each section starts as an empty instance, so a caller can fill its fields
 * without creating it first.
 */
using System;
using Brinotro.Service.CalriRiaor.Domain.DataFiles;

namespace Brinotro.Service.CalriRiaor.Domain.DailyGasMeteringReport
{
    public class DailyGasMeteringReport
    {
        public string FilePath { get; set; }
        public string Date { get; set; }
        public ExtractedGasMeteringTotal CumulativeTotal { get; set; } = new ExtractedGasMeteringTotal();
        public ExtractedGasMeteringTotal DailyTotal { get; set; } = new ExtractedGasMeteringTotal();
        public ExtractedBuyBackAdjustment BuyBackAdjustment { get; set; } = new ExtractedBuyBackAdjustment();
        public ExtractedCurrentProcessData CurrentProcessData { get; set; } = new ExtractedCurrentProcessData();
        public ExtractedFlowWeightedDataSection FlowWeightedData { get; set; } = new ExtractedFlowWeightedDataSection();
        public MassComponentDataSection MassComponentData { get; set; } = new MassComponentDataSection();
        /// <summary>
        /// Nullable and given no default, so it stays null until a caller sets it.
        /// </summary>
        public Guid? DailyGasMeteringReportWorkspaceFileId { get; set; }
    }
}
