using Spire.Spreadsheet.Cells;

namespace Spire.Spreadsheet.Grid
{
    /// <summary>
    /// Represents a data model for virtualized TextBlock-based cells.
    /// </summary>
    class SpreadCellTextBlockModel : SpreadCellModel<SpreadCellTextBlockRenderer>
    {
    }
}
