/*
 * Event handler signature taking the sender and SpreadCellButtonClickEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellButtonClickEventHandler(object sender, SpreadCellButtonClickEventArgs e);

}
