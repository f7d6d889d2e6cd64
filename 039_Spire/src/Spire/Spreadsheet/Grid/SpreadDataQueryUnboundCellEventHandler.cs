/*
 * Event handler signature taking the sender and SpreadDataQueryUnboundColumnCellEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataQueryUnboundColumnCellEventHandler( object sender, SpreadDataQueryUnboundColumnCellEventArgs e );

}
