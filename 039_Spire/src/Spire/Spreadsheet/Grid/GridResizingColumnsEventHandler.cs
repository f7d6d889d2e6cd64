/*
 * Handler delegate taking a sender and GridResizingColumnsEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridResizingColumnsEventHandler(object sender, GridResizingColumnsEventArgs e);
}
