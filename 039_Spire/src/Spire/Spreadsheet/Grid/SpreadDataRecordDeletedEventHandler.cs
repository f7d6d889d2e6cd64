/*
 * Event handler signature taking the sender and SpreadDataRecordDeletedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataRecordDeletedEventHandler( object sender, SpreadDataRecordDeletedEventArgs e );

}
