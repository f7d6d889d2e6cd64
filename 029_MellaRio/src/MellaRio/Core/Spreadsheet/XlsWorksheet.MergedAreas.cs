// Written from its callers for the workbook-to-PDF converter (013 ZalviTraer): whether the sheet
// holds any merged area (ZalviTraer.DrawMergedCells returns early without) and whether it holds no cell at all
// (ZalviTraer.Convert draws only the pictures of such a sheet).
namespace MellaRio.Core.Spreadsheet
{
    public partial class XlsWorksheet
    {
        internal bool HasMergedCells
        {
            get { return m_mergeCells != null && m_mergeCells.GetMergedCount() > 0; }
        }

        // The used bounds keep their start markers (no row -1, no column int.MaxValue) until a cell is written.
        internal bool IsEmpty
        {
            get { return FirstRow == -1 || FirstColumn == int.MaxValue; }
        }
    }
}
