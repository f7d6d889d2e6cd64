/*
 * Event handler signature taking the sender and ValueChangingEventArgs.
 */
namespace Spire.Spreadsheet.Scroll
{
    internal delegate void ValueChangingEventHandler(object sender, ValueChangingEventArgs e);
}
