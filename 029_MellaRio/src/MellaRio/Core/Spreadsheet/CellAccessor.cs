// Class held by no folder: one cell object that XlsRange moves from cell to cell while it walks an area
// (formulas, alignment, fonts, clearing), instead of making a cell object per cell. Written from those callers
// (new CellAccessor(application, worksheet), ResetRowColumn(row, column), then the cell members of XlsRange).
namespace MellaRio.Core.Spreadsheet
{
    internal class CellAccessor : XlsRange
    {
        internal CellAccessor(IApplicationContext application, object worksheet)
            : base(application, worksheet)
        {
        }

        // Moves to the cell (1-based); what the previous cell's style, validation and rich text held is dropped.
        internal void ResetRowColumn(int row, int column)
        {
            m_iTopRow = m_iBottomRow = row;
            m_iLeftColumn = m_iRightColumn = column;
            m_style = null;
            m_dataValidation = null;
            m_rtfString = null;
        }
    }
}
