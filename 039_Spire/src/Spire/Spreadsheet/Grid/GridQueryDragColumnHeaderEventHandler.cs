/*
 * Handler delegate taking a sender and GridQueryDragColumnHeaderEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryDragColumnHeaderEventHandler(object sender, GridQueryDragColumnHeaderEventArgs e);
}
