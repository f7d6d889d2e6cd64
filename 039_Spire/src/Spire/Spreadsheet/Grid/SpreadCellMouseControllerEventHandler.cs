/*
 * Event handler signature taking the sender and SpreadCellMouseControllerEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellMouseControllerEventHandler(object sender, SpreadCellMouseControllerEventArgs e);

}
