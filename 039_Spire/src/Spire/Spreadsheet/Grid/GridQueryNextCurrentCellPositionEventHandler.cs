/*
 * Handler delegate taking a sender and GridQueryNextCurrentCellPositionEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryNextCurrentCellPositionEventHandler(object sender, GridQueryNextCurrentCellPositionEventArgs e);
}
