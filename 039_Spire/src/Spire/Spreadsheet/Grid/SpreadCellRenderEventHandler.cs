/*
 * Event handler signature taking the sender and SpreadCellRenderEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellRenderEventHandler(object sender, SpreadCellRenderEventArgs e);

}
