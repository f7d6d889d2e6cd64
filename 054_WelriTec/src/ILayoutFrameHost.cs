/*
 * Defines what a layout frame host provides: outer and client bounds, attaching and detaching
 * widgets, placement within a layout state, and its frame.
 */
using System.Drawing;
using System.Drawing.Design;
using System.Windows.Forms;

internal interface ILayoutFrameHost
{
    bool TryLayout(out System.Drawing.RectangleF bounds, out System.Drawing.RectangleF clientBounds, ref int index, ref bool isSplit, bool force);

    void Attach(sprᶊ widget);

    void Detach(sprᶊ widget);

    bool TryPlace(sprᤩ context, global::LayoutState state, sprᶊ widget, ref bool placed);

    LayoutFrame GetFrame();
}
