/*
 * Callback signature taking a sender and ToolboxItemEventArgs for component events.
 */
namespace Spire.Designer
{
    internal delegate void ComponentEventHandler2(object sender, ToolboxItemEventArgs e);
}
