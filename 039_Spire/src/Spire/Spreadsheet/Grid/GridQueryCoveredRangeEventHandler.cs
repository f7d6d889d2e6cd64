/*
 * Handler delegate taking a sender and GridQueryCoveredRangeEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryCoveredRangeEventHandler(object sender, GridQueryCoveredRangeEventArgs e);
}
