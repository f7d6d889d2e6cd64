/*
 * Event handler signature taking the sender and SpreadDataCurrentRecordSelectionChangedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataCurrentRecordSelectionChangedEventHandler( object sender, SpreadDataCurrentRecordSelectionChangedEventArgs e );

}
