/*
 * Handler delegate taking a sender and GridPrepareRenderCellEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridPrepareRenderCellEventHandler(object sender, GridPrepareRenderCellEventArgs e);
}
