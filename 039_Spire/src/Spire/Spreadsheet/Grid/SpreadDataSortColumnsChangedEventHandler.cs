/*
 * Event handler signature taking the sender and SpreadDataSortColumnsChangedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataSortColumnsChangedEventHandler( object sender, SpreadDataSortColumnsChangedEventArgs e );
}
