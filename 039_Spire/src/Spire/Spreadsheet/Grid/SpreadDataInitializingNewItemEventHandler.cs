/*
 * Event handler signature taking the sender and SpreadDataInitializingNewItemEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataInitializingNewItemEventHandler( object sender, SpreadDataInitializingNewItemEventArgs e );
}
