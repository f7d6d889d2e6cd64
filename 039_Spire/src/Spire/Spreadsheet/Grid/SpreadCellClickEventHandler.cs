/*
 * Event handler signature taking the sender and SpreadCellClickEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellClickEventHandler(object sender, SpreadCellClickEventArgs e);

}
