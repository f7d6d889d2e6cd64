/*
 * Event handler signature taking the sender and SpreadCellTextEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellTextEventHandler(object sender, SpreadCellTextEventArgs e);

}
