/*
 * Holds a rectangle, starting as RectangleF.Empty, next to its container children. A visit reports
 * hqr() and Bounds to the visitor, hands the visitor to each child in enumeration order, and then
 * makes a closing visitor call.
 */
using System;
using System.Collections;
using System.Drawing;

internal partial class BoundedContainerNode : ContainerNodeBase
{
    internal System.Drawing.RectangleF Bounds
    {
        get { return this.por; }
        set { this.por = value; }
    }

    internal BoundedContainerNode(ParentNode parent)
        : base(parent)
    {
        por = System.Drawing.RectangleF.Empty;
    }

    internal override void Accept(INodeVisitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this.hqr(), this.Bounds);
        IEnumerator enumerator = GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ((ContainerNodeBase)enumerator.Current).__n5feceb66ffc86f38d952786c(visitor);
            }
        }
        finally
        {
            // The enumerator is disposed only if it implements IDisposable, and this happens even
            // when a child throws.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        visitor.__ne7f6c011776e8db7cd330b54();
    }
}
