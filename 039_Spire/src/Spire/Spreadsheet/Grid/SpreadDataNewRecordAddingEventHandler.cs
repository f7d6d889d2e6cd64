/*
 * Event handler signature taking the sender and SpreadDataNewRecordAddingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataNewRecordAddingEventHandler( object sender, SpreadDataNewRecordAddingEventArgs e );

}
