/*
 * Handler delegate taking a sender and GridRangeInsertedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridRangeInsertedEventHandler(object sender, GridRangeInsertedEventArgs e);
}
