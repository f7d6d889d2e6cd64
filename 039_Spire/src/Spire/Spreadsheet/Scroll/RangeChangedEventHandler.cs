/*
 * Event handler signature taking the sender and RangeChangedEventArgs.
 */
namespace Spire.Spreadsheet.Scroll
{
    internal delegate void RangeChangedEventHandler(object sender, RangeChangedEventArgs e);
}
