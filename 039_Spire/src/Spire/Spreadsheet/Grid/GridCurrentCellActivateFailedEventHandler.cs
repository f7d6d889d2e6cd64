/*
 * Handler delegate taking a sender and GridCurrentCellActivateFailedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridCurrentCellActivateFailedEventHandler(object sender, GridCurrentCellActivateFailedEventArgs e);
}
