/*
 * Handler delegate taking a sender and GridCurrentCellMovedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridCurrentCellMovedEventHandler(object sender, GridCurrentCellMovedEventArgs e);
}
