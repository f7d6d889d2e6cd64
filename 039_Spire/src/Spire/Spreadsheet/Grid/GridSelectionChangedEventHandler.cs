/*
 * Handler delegate taking a sender and GridSelectionChangedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridSelectionChangedEventHandler(object sender, GridSelectionChangedEventArgs e);
}
