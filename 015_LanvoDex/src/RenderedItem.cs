/*
 * A layout item that wraps a ContentSource, registers itself with the source when built and reads
 * its bounds and location from the source each time. Render first draws the base output and then
 * adds a white-filled rectangle over the current bounds. CachedBounds holds the bounds seen at
 * construction until a caller replaces them, so it can differ from Bounds once the source changes.
 */
using System.Drawing;

internal class RenderedItem : LayoutItem
{
    private ContentSource source;

    private RectangleF cachedBounds;

    internal RenderedItem(ContentSource source)
    {
        this.source = source;
        // Attach runs before the bounds snapshot, and a null source throws here before any field
        // is used.
        this.source.Attach(this);
        cachedBounds = this.source.Bounds;
    }

    internal override void Render(RenderTarget target)
    {
        base.Render(target);
        RectangleOperation operation = RectangleOperation.FromBounds(Bounds);
        operation.SetFill(new SolidFill(Argb.White));
        target.Add(operation);
    }

    internal ContentSource Source
    {
        get
        {
            return source;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return source.Bounds;
        }
    }

    internal override PointF Location
    {
        get
        {
            return source.Bounds.Location;
        }
        // Assignments are ignored, so the location always follows the source.
        set
        {
        }
    }

    internal override bool IsEmpty
    {
        get
        {
            // Never empty, whatever bounds the source reports.
            return false;
        }
    }

    internal RectangleF CachedBounds
    {
        get
        {
            return cachedBounds;
        }
        set
        {
            cachedBounds = value;
        }
    }
}
