/*
 * Internal two-state mode for the column chooser controller: ColumnDrag or ColumnDrop.
 */
namespace Spire.Spreadsheet.Grid
{
    internal enum SpreadDataColumnChooserControllerMode
    {
        ColumnDrag,
        ColumnDrop
    }
}
