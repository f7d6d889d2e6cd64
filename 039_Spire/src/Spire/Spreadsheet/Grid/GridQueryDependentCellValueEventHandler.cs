/*
 * Handler delegate taking a sender and GridQueryDependentCellValueEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridQueryDependentCellValueEventHandler(object sender, GridQueryDependentCellValueEventArgs e);
}
