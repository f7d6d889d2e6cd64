/*
 * Handler delegate taking a sender and GroupExpandedEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GroupExpandedEventHandler(object sender, GroupExpandedEventArgs e);
}
