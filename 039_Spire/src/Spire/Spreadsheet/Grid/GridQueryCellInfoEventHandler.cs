/*
 * Handler delegate taking a sender and GridQueryCellInfoEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryCellInfoEventHandler(object sender, GridQueryCellInfoEventArgs e);
}
