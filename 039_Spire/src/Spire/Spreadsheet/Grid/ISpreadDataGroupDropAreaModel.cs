/*
 * Exposes, read-only, the table model behind a group drop area.
 */
namespace Spire.Spreadsheet.Grid
{ 
    interface ISpreadDataGroupDropAreaModel
    {

        SpreadDataTableModel TableModel { get; }

    }
}
