/*
 * Handler delegate taking a sender and GridTreeRequestTreeItemsEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridTreeRequestTreeItemsHandler(object sender, GridTreeRequestTreeItemsEventArgs e);
}
