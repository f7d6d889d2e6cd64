/*
 * Handler delegate taking a sender and WorksheetAppendedEventArgs.
 */
namespace Spire.Spreadsheet
{
	public delegate void WorksheetAppendedEventHandler(object sender, WorksheetAppendedEventArgs args);
}
