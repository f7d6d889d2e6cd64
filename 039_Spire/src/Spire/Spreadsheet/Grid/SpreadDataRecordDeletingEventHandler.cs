/*
 * Event handler signature taking the sender and SpreadDataRecordDeletingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataRecordDeletingEventHandler( object sender, SpreadDataRecordDeletingEventArgs e );

}
