/*
 * Handler delegate taking a sender and GridResizingRowsEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridResizingRowsEventHandler(object sender, GridResizingRowsEventArgs e);
}
