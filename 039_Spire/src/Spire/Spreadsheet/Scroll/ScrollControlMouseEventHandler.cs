/*
 * Event handler signature taking the sender and ScrollControlMouseEventArgs.
 */
namespace Spire.Spreadsheet.Scroll
{
    internal delegate void ScrollControlMouseEventHandler(object sender, ScrollControlMouseEventArgs e);

}
