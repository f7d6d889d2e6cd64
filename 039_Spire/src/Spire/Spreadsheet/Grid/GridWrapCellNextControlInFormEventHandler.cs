/*
 * Handler delegate taking a sender and GridWrapCellNextControlInFormEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridWrapCellNextControlInFormEventHandler(object sender, GridWrapCellNextControlInFormEventArgs e);
}
