/*
 * Handler delegate taking a sender and GridTreeQueryUnknownPropertyEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridTreeQueryUnknownPropertyHandler(object sender, GridTreeQueryUnknownPropertyEventArgs e);
}
