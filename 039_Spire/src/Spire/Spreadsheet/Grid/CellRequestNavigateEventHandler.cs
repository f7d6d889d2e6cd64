/*
 * Handler delegate taking a sender and CellRequestNavigateEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void CellRequestNavigateEventHandler(object sender, CellRequestNavigateEventArgs e);
}
