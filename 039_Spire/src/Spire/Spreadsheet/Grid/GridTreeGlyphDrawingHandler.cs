/*
 * Handler delegate taking a sender and GridTreeGlyphDrawingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridTreeGlyphDrawingHandler(object sender, GridTreeGlyphDrawingEventArgs e);
}
