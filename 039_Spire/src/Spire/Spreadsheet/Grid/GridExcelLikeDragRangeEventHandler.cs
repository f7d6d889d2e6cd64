/*
 * Handler delegate taking a sender and GridQueryCanDragRangeEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridExcelLikeDragRangeEventHandler(object sender, GridQueryCanDragRangeEventArgs e);
}
