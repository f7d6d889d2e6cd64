/*
 * Handler delegate taking a sender and CurrentCellValidatingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void CurrentCellValidatingEventHandler(object sender, CurrentCellValidatingEventArgs e);
}
