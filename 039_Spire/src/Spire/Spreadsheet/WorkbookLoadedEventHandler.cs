/*
 * Handler delegate taking a sender and WorkbookLoadedEventArgs.
 */
namespace Spire.Spreadsheet
{
	public delegate void WorkbookLoadedEventHandler(object sender, WorkbookLoadedEventArgs args);
}
