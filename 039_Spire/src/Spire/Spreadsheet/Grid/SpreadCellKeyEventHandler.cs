/*
 * Event handler signature taking the sender and SpreadCellKeyEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellKeyEventHandler(object sender, SpreadCellKeyEventArgs e);

}
