/*
 * Event handler signature taking the sender and SpreadDataCurrentCellValidatingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataCurrentCellValidatingEventHandler( object sender, SpreadDataCurrentCellValidatingEventArgs e );

}
