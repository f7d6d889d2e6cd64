/*
 * Handler delegate taking a sender and GridTreeNodeCancelEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridTreeNodeCancelEventHandler(object sender, GridTreeNodeCancelEventArgs e);
}
