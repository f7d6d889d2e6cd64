/*
 * Wraps a page item as its element writer, registering itself with the item on construction, and
 * paints a highlight-filled rectangle over the item's current bounds after the base drawing.
 */
using System.Drawing;

internal class CanvasElement : IElementWriter
{
    private PageItem element;
    private RectangleF layoutBounds;

    internal CanvasElement(PageItem A_0)
    {
        this.element = A_0;
        this.element.SetWriter(this);
        // A one-time snapshot: unlike Bounds, it does not follow later changes to the item unless
        // reassigned.
        this.layoutBounds = this.element.GetBounds();
    }

    internal override void Draw(DrawingContext A_0)
    {
        base.Draw(A_0);
        // Uses live Bounds, not LayoutBounds, so the highlight tracks the item's current position.
        RectangleOperation operation = RectangleOperation.FromBounds(this.Bounds);
        operation.SetFill(new SolidFill(FillColors.Highlight));
        A_0.AddOperation(operation);
    }

    internal PageItem Parent
    {
        get
        {
            return this.element;
        }
    }

    internal override RectangleF Bounds
    {
        get
        {
            return this.element.GetBounds();
        }
    }

    internal override PointF Location
    {
        get
        {
            return this.element.GetBounds().Location;
        }
        set
        {
        }
    }

    internal override bool IsSelected
    {
        get
        {
            // Never reports itself as selected.
            return false;
        }
    }

    internal RectangleF LayoutBounds
    {
        get
        {
            return this.layoutBounds;
        }
        set
        {
            this.layoutBounds = value;
        }
    }
}
