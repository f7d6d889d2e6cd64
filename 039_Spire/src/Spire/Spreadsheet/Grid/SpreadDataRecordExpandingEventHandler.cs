/*
 * Event handler signature taking the sender and SpreadDataRecordExpandingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataRecordExpandingEventHandler( object sender, SpreadDataRecordExpandingEventArgs e );

}
