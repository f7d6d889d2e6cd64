/*
 * Event handler signature taking the sender and SpreadDataRecordSelectionChangingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataRecordSelectionChangingEventHandler( object sender, SpreadDataRecordSelectionChangingEventArgs e );

}
