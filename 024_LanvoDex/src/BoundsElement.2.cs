internal partial class BoundsElement : ChildElement
{
    internal System.Drawing.RectangleF Bounds
    {
        get
        {
            return pbl;
        }
        set
        {
            pbl = value;
        }
    }

    internal
    BoundsElement(ParentContext parent)
        : base(parent)
    {
        pbl = System.Drawing.RectangleF.Empty;
    }

    internal override
    void Accept(ElementVisitor visitor)
    {
        // Calls the visitor's opening member with hkf() and the current bounds, then every child's
        // Accept in enumerator order, then the closing member, so each child's visit falls between
        // this element's two calls.
        visitor.__n5feceb66ffc86f38d952786c(hkf(), Bounds);
        System.Collections.IEnumerator children = GetEnumerator();

        try
        {
            while (children.MoveNext())
            {
                ChildElement child = (ChildElement)children.Current;
                child.Accept(visitor);
            }
        }
        finally
        {
            // The enumerator is disposed in the finally block even if a child's Accept throws, the
            // same way a foreach loop disposes it; in that case the closing call below is not
            // made.
            System.IDisposable disposable = children as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        visitor.__ne7f6c011776e8db7cd330b54();
    }
}
