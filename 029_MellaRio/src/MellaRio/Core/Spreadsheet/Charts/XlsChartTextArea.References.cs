// Written from its callers (XlsChart.DetectIsInRowOnParsing MarkUsedReferences/UpdateReferenceIndexes hand the chart title on, as
// the series do with theirs, XlsChartSerie.FindSerieFormat ApplyFlags/ApplyIndexes): the names (external references) the text area's
// AI link formula uses are marked, or renumbered after the workbook's names were renumbered.
namespace MellaRio.Core.Spreadsheet.Charts
{
    public partial class XlsChartTextArea
    {
        internal void byc(bool[] usedItems)
        {
            if (m_ai != null)
                FormulaUtil.MarkNameReferences(m_ai.rco(), usedItems);
        }

        internal void byc(int[] updatedIndexes)
        {
            if (m_ai == null)
                return;
            var tokens = m_ai.rco();
            if (FormulaUtil.RemapNameIndexes(tokens, updatedIndexes))
                m_ai.rci(tokens);
        }
    }
}
