/*
 * Handler delegate taking a sender and GroupCollapsingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GroupCollapsingEventHandler(object sender, GroupCollapsingEventArgs e);
}
