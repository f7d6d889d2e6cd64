/*
 * Handler delegate taking a sender and GridTreeRequestNodeImageEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GridTreeRequestNodeImageHandler(object sender, GridTreeRequestNodeImageEventArgs e);
}
