/*
 * Event handler signature taking the sender and SpreadCellMouseEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellMouseEventHandler(object sender, SpreadCellMouseEventArgs e);

}
