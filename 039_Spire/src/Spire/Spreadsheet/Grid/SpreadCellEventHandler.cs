/*
 * Event handler signature taking the sender and SpreadCellEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadCellEventHandler(object sender, SpreadCellEventArgs e);

}
