/*
 * Handler delegate taking a sender and GridSelectionChangingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridSelectionChangingEventHandler(object sender, GridSelectionChangingEventArgs e);
}
