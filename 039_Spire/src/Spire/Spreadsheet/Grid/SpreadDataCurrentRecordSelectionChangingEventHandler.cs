/*
 * Event handler signature taking the sender and SpreadDataCurrentRecordSelectionChangingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataCurrentRecordSelectionChangingEventHandler( object sender, SpreadDataCurrentRecordSelectionChangingEventArgs e );

}
