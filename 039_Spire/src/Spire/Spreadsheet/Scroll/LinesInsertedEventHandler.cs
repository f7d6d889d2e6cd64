/*
 * Event handler signature taking the sender and LinesInsertedEventArgs.
 */
namespace Spire.Spreadsheet.Scroll
{
    internal delegate void LinesInsertedEventHandler(object sender, LinesInsertedEventArgs e);
}
