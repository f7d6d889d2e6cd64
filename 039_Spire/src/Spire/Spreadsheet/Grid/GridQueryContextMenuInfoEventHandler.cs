/*
 * Handler delegate taking a sender and GridQueryContextMenuInfoEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryContextMenuInfoEventHandler(object sender, GridQueryContextMenuInfoEventArgs e);
}
