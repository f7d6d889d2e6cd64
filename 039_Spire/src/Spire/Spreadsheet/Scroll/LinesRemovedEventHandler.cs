/*
 * Event handler signature taking the sender and LinesRemovedEventArgs.
 */
namespace Spire.Spreadsheet.Scroll
{
    internal delegate void LinesRemovedEventHandler(object sender, LinesRemovedEventArgs e);
}
