/*
 * A scene node that holds a rectangle, which is empty until set. When visited, it passes
 * this.hkl() and that rectangle to the visitor, hands the visitor on to each child, and then makes
 * one closing visitor call.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Diagnostics.Contracts;

using LanvoDex.Graphics;
using Spire.License;

internal class BoundedNode: SceneNode
{
    private RectangleF bounds;

    [System.Runtime.CompilerServices.SpecialName]
    internal RectangleF GetBounds()
    {
        {
			return this.bounds;
        }
    }

    [System.Runtime.CompilerServices.SpecialName]
    internal void SetBounds(RectangleF value)
    {
        {
            this.bounds = value;
        }
    }

    internal BoundedNode(SceneContext context): base(context)
    {
        this.bounds = RectangleF.Empty;
    }

    internal override void AcceptVisitor(INodeVisitor visitor)
    {
        visitor.@__n5feceb66ffc86f38d952786c(this.hkl(), this.GetBounds());
        // Every child's visit falls between the opening and closing visitor calls, in the order
        // this node enumerates its children.
        foreach (SceneNode child in this)
        {
            child.@__n5feceb66ffc86f38d952786c(visitor);
        }
        visitor.@__ne7f6c011776e8db7cd330b54();
    }
}
