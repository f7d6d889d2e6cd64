/*
 * Handler delegate taking a sender and GroupExpandingEventArgs.
 */
namespace Spire.Spreadsheet.Grid
{
	internal delegate void GroupExpandingEventHandler(object sender, GroupExpandingEventArgs e);
}
