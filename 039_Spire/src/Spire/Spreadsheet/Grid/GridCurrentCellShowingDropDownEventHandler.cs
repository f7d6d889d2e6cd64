/*
 * Handler delegate taking a sender and GridCurrentCellShowingDropDownEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridCurrentCellShowingDropDownEventHandler(object sender, GridCurrentCellShowingDropDownEventArgs e);
}
