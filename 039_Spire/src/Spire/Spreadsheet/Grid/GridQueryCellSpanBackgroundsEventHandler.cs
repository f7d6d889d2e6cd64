/*
 * Handler delegate taking a sender and GridQueryCellSpanBackgroundsEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryCellSpanBackgroundsEventHandler(object sender, GridQueryCellSpanBackgroundsEventArgs e);
}
