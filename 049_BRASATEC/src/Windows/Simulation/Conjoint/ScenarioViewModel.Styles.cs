// The cell styles the scenario reports write with, which no file holds, named by their uses in
// ScenarioViewModel.SimulationReport (titles, column headers, row labels and values, time headers).
using BRASATEC.Analysis;

namespace BRASATEC.Windows.Simulation.Conjoint
{
    partial class ScenarioViewModel
    {
        private const ReportGridCellStyles _resulttitle = ReportGridCellStyles.Bold;
        private const ReportGridCellStyles _columnheadercentered = ReportGridCellStyles.ColumnHeader;
        private const ReportGridCellStyles _resultlabel = ReportGridCellStyles.Data;
        private const ReportGridCellStyles _resultheader = ReportGridCellStyles.HeaderData;
    }
}
