/*
 * Event handler signature taking the sender and SpreadDataSortColumnsChangingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataSortColumnsChangingEventHandler( object sender, SpreadDataSortColumnsChangingEventArgs e );
}
