/*
 * Handler delegate taking a sender and GridCurrentCellActivatingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridCurrentCellActivatingEventHandler(object sender, GridCurrentCellActivatingEventArgs e);
}
