/*
 * Event handler signature taking the sender and MouseControllerEventArgs.
 */
namespace Spire.Spreadsheet.Scroll
{
    internal delegate void MouseControllerEventHandler(object sender, MouseControllerEventArgs e);
}
