/*
 * Handler delegate taking a sender and GridMoveCurrentCellDirectionEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridMoveCurrentCellDirectionEventHandler(object sender, GridMoveCurrentCellDirectionEventArgs e);
}
