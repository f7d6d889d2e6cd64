/*
 * Event handler signature taking the sender and GridQueryCellInfoEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataQueryUnboundCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);

}
