/*
 * Handler delegate taking a sender and GridCutPasteEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridCutPasteEventHandler(object sender, GridCutPasteEventArgs e);
}
