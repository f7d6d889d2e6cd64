/*
 * Handler delegate taking a sender and GridTreeCreatingNodeEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridTreeCreatingNodeHandler(object sender, GridTreeCreatingNodeEventArgs e);
}
