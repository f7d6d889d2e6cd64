/*
 * Event handler signature taking the sender and SpreadDataOnDemandPageLoadingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
    internal delegate void SpreadDataOnDemandPageLoadingEventHandler( object sender, SpreadDataOnDemandPageLoadingEventArgs e );

}
