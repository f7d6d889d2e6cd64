/*
 * Handler delegate taking a sender and GridFormulaParsingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridFormulaParsingEventHandler(object sender, GridFormulaParsingEventArgs e);
}
