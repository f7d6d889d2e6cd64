// Moving the pivot table's place when rows or columns are inserted or deleted before it
// (PivotTableCollection shifts every table whose location lies at or after the changed index).
namespace MellaRio.Core.Spreadsheet.PivotTables
{
    public partial class XlsPivotTable
    {
        internal void MoveLocation(int rowDelta, int columnDelta)
        {
            MellaRio.CellRange location = Location;
            Location = new MellaRio.CellRange(Application, Worksheet, location.Row + rowDelta, location.Column + columnDelta,
                location.LastRow + rowDelta, location.LastColumn + columnDelta);
        }
    }
}
