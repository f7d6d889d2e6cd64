/*
 * Handler delegate taking a sender and GroupCollapsedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GroupCollapsedEventHandler(object sender, GroupCollapsedEventArgs e);
}
