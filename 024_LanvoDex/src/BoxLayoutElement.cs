/*
 * Wraps a BoxDescriptor as a layout element that never reports itself visible. Its bounds and
 * position are read from the descriptor on every call, and a copy of the bounds taken at
 * construction is kept separately.
 */
using System.Drawing;

internal partial class BoxLayoutElement : ElementGroup
{
    internal BoxLayoutElement(BoxDescriptor descriptor)
    {
        context = descriptor;
        context.ᜀ(this);
        // This is a snapshot. Later changes to the descriptor show in Bounds but not here unless
        // InitialBounds is reassigned.
        initialBounds = context.ᜅ();
    }

    internal override void Render(DrawingContext drawingContext)
    {
        base.Render(drawingContext);
        LineElement line = LineElement.ᜂ(Bounds);
        line.ᜀ(new StyleValue(Color.ដ));
        drawingContext.ᜁ(line);
    }

    internal BoxDescriptor Context
    {
        get { return context; }
    }

    internal override RectangleF Bounds
    {
        get { return context.ᜅ(); }
    }

    internal override PointF Position
    {
        get { return context.ᜅ().Location; }
        // Assignments are ignored, so Position always follows the descriptor.
        set { }
    }

    internal override bool IsVisible
    {
        get { return false; }
    }

    internal RectangleF InitialBounds
    {
        get { return initialBounds; }
        set { initialBounds = value; }
    }
}
