/*
 * Handler delegate taking a sender and GridTreeNodeEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridTreeNodeEventHandler(object sender, GridTreeNodeEventArgs e);
}
