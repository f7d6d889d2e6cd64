/*
 * Handler delegate taking a sender and GridQueryBaseStylesEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryBaseStylesEventHandler(object sender, GridQueryBaseStylesEventArgs e);
}
