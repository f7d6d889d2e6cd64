/*
 * Pairs a rectangle with child nodes. On Accept it reports hqj()'s result and the bounds to the
 * visitor, passes the visitor to each child in enumeration order, then signals the visitor once
 * all children are done.
 */
using System;
using System.Collections;
using System.Drawing;
internal partial class BoundedContainer:ContainerNodeBase
{
    internal RectangleF Bounds
    {
        get
        {
            return this.bounds;
        }
        
        set
        {
            this.bounds = value;
        }
        
    }
    internal BoundedContainer(ContainerContext context) : base(context)
    {
        // Bounds start empty until a caller sets them.
        this.bounds = System.Drawing.RectangleF.Empty;
    }
    internal override void Accept(IContentVisitor visitor)
    {
        visitor.__n5feceb66ffc86f38d952786c(this.hqj(), this.Bounds);
        IEnumerator enumerator = this.GetEnumerator();
        try
        {
            while (enumerator.MoveNext())
            {
                ContainerNodeBase child = (ContainerNodeBase)enumerator.Current;
                child.__n5feceb66ffc86f38d952786c(visitor);
            }
        }
        finally
        {
            // The enumerator is disposed only if it implements IDisposable, as foreach would do.
            IDisposable disposable = enumerator as IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }
        
        visitor.__ne7f6c011776e8db7cd330b54();
    }
}
