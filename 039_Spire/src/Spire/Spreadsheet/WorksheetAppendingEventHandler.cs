/*
 * Handler delegate taking a sender and WorksheetAppendingEventArgs.
 */
namespace Spire.Spreadsheet
{
	public delegate void WorksheetAppendingEventHandler(object sender, WorksheetAppendingEventArgs args);
}
