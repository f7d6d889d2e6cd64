internal partial class BoundedContainer : ContainerElement
{
    internal System.Drawing.RectangleF Bounds
    {
        get { return ozr; }
        set { ozr = value; }
    }

    internal BoundedContainer(ElementContext context)
        : base(context)
    {
        ozr = System.Drawing.RectangleF.Empty;
    }

    /// <summary>
    /// Opens a group bounded by Bounds, renders each child through akuq in enumeration order, then
    /// closes the group.
    /// </summary>
    internal override void Render(RenderContext2 context)
    {
        context.StartGroup(hin(), Bounds);
        System.Collections.IEnumerator enumerator = GetEnumerator();
        try
        {
            while(enumerator.MoveNext())
            {
                // The cast throws InvalidCastException if any enumerated item is not a
                // ContainerElement.
                var element = (ContainerElement)enumerator.Current;
                element.akuq(context);
            }
        }
        finally
        {
            // The enumerator is disposed only when it implements IDisposable, as a foreach loop
            // would do.
            var disposable = enumerator as System.IDisposable;
            if(disposable != null)
            {
                disposable.Dispose();
            }
        }

        context.EndGroup();
    }
}
