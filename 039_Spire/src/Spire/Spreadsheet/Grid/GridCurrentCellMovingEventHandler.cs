/*
 * Handler delegate taking a sender and GridCurrentCellMovingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridCurrentCellMovingEventHandler(object sender, GridCurrentCellMovingEventArgs e);
}
