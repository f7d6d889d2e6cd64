/*
 * Handler delegate taking a sender and GridQueryCellModelEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryCellModelEventHandler(object sender, GridQueryCellModelEventArgs e);
}
