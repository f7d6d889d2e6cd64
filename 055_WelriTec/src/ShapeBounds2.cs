using System.Drawing;

internal partial class ShapeBounds2
{
    /// <summary>
    /// Bounds defined for shape.
    /// </summary>
    private RectangleF bounds;

    private PointFList style;

    /// <summary>
    /// Initialize the class.
    /// </summary>
    internal ShapeBounds2(DrawingElement element)
    {
        this.element = element;
        bounds = RectangleF.Empty;
    }

    /// <summary>
    /// Store bounds information about the shape.
    /// </summary>
    internal void Update(LayoutContext context)
    {
        bounds = ShapeGeometry.CalculateBounds(context, element);
    }

    internal DrawingElement Element
    {
        get
        {
            return element;
        }
    }

    internal PointFList Style
    {
        get
        {
            return style;
        }
        set
        {
            style = value;
        }
    }

    /// <summary>
    /// Gets or sets shape bounds.
    /// </summary>
    internal RectangleF Bounds
    {
        get
        {
            return bounds;
        }
        set
        {
            bounds = value;
        }
    }
}
