/*
 * Handler delegate taking a sender and GridFilterEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridFilterEventHandler(object sender, GridFilterEventArgs e);
}
