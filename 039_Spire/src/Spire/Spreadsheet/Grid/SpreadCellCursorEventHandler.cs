/*
 * Event handler signature taking the sender and SpreadCellCursorEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellCursorEventHandler(object sender, SpreadCellCursorEventArgs e);

}
