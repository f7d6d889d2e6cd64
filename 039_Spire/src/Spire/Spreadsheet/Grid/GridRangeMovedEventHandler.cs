/*
 * Handler delegate taking a sender and GridRangeMovedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridRangeMovedEventHandler(object sender, GridRangeMovedEventArgs e);
}
