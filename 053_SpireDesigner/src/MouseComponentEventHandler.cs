/*
 * Callback signature receiving a sender and MouseDesignEventArgs for component mouse events.
 */
namespace Spire.Designer
{
    internal delegate void MouseComponentEventHandler(object sender, MouseDesignEventArgs e);
}
