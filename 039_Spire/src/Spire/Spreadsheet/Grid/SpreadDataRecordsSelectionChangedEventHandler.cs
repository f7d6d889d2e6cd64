/*
 * Event handler signature taking the sender and SpreadDataRecordsSelectionChangedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataRecordsSelectionChangedEventHandler( object sender, SpreadDataRecordsSelectionChangedEventArgs e );

}
