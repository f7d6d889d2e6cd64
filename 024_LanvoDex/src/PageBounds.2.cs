/*
 * Paints a layer that has a rectangular bound together with its child layers. Paint first makes an
 * opening call on the render context with hpr() and Bounds. It then paints each child in
 * enumeration order and finishes with a closing call on the context, so every child is painted
 * between the opening and closing calls.
 */
using System.Collections;

internal partial class PageBounds : LayerBase
{
    internal System.Drawing.RectangleF Bounds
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

    internal PageBounds(LayerContext context) : base(context)
    {
        // New instances start with an empty rectangle until Bounds is set.
        this.bounds = System.Drawing.RectangleF.Empty;
    }

    internal override void Paint(RenderContext3 context)
    {
        context.__n5feceb66ffc86f38d952786c(this.hpr(), this.Bounds);
        LayerBase layer;
        IEnumerator enumerator = GetEnumerator();
        System.IDisposable disposable;
        try
        {
            while (enumerator.MoveNext())
            {
                layer = (LayerBase)enumerator.Current;
                layer.__n5feceb66ffc86f38d952786c(context);
            }
        }
        finally
        {
            // The enumerator is disposed in the finally block when it supports IDisposable, even
            // if painting a child throws.
            disposable = enumerator as System.IDisposable;
            if (disposable != null)
            {
                disposable.Dispose();
            }
        }

        context.__ne7f6c011776e8db7cd330b54();
    }
}
