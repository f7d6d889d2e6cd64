/*
 * Event handler signature taking the sender and ScrollControlMouseButtonEventArgs.
 */
namespace Spire.Spreadsheet.Scroll
{
    internal delegate void ScrollControlMouseButtonEventHandler(object sender, ScrollControlMouseButtonEventArgs e);
}
