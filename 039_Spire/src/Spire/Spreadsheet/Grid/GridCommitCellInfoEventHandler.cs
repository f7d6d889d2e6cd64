/*
 * Handler delegate taking a sender and GridCommitCellInfoEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridCommitCellInfoEventHandler(object sender, GridCommitCellInfoEventArgs e);
}
