/*
 * Handler delegate taking a sender and GridRangeRemovedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridRangeRemovedEventHandler(object sender, GridRangeRemovedEventArgs e);
}
