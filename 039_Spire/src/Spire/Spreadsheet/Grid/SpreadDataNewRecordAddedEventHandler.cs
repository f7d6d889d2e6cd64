/*
 * Event handler signature taking the sender and SpreadDataNewRecordAddedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataNewRecordAddedEventHandler( object sender, SpreadDataNewRecordAddedEventArgs e );

}
