/*
 * Builds a hexagon outline around a label and draws the label's text inside it. CreateShapePath
 * stores the hexagon's corner inset in a field, and RenderShape reads that field to narrow the
 * text area. Until CreateShapePath has run, the inset stays at its default of 0.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

/// <summary>
/// Represents a label drawn inside a hexagon.
/// </summary>
internal class HexagonShape3 : ElementRenderer
{
    #region Fields
    /// <summary>
    /// Horizontal distance from each side to the hexagon's slanted corner points.
    /// </summary>
    private float inset;
    #endregion

    #region Constructors

    /// <summary>
    /// Initializes a new instance of the <see cref="HexagonShape3"/> class.
    /// </summary>
    /// <param name="owner">The _owner.</param>
    /// <param name="x">The x.</param>
    /// <param name="y">The y.</param>
    /// <param name="label">The label.</param>
    internal HexagonShape3(Canvas owner, float x, float y, DiagramShape label)
        : base(owner, x, y, label)
    {

    }

    #endregion

    #region Methods

    /// <summary>
    /// Gets the hexagon path.
    /// </summary>
    /// <param name="bounds">Size of the string.</param>
    /// <returns></returns>
    internal override GraphicsPath CreateShapePath(RectangleF bounds)
    {
        GraphicsPath path = new GraphicsPath();
        // Example: bounds of 100 by 40 give an inset of 40 * 0.24 = 9.6.
        inset = Math.Min(bounds.Width, bounds.Height) * 0.24f;



        // An empty or negative side gives an inset of zero or less, so a plain rectangle is drawn
        // instead.
        if (inset <= 0)
        {
            path.AddRectangle(bounds);
            path.CloseFigure();
            return path;
        }
        // Points run clockwise from the left end of the top edge, with the side tips at half
        // height. They are placed from initialX and initialY, not from bounds.X and bounds.Y.
        PointF[] points = new PointF[6];
        points[0] = new PointF(inset + initialX, initialY);
        points[1] = new PointF(bounds.Width - inset + initialX, initialY);
        points[2] = new PointF(bounds.Width + initialX, bounds.Height / 2 + initialY);
        points[3] = new PointF(bounds.Width - inset + initialX, bounds.Height + initialY);
        points[4] = new PointF(inset + initialX, bounds.Height + initialY);
        points[5] = new PointF(initialX, bounds.Height / 2 + initialY);

        path.AddLine(points[0], points[1]);
        path.AddLine(points[1], points[2]);
        path.AddLine(points[2], points[3]);
        path.AddLine(points[3], points[4]);
        path.AddLine(points[4], points[5]);
        path.AddLine(points[5], points[0]);

        path.CloseFigure();
        return path;
    }
    /// <summary>
    /// Draws the specified label.
    /// </summary>
    internal override void RenderShape()
    {
        canvas.BeginDraw();
        RectangleF bounds = element.Bounds();
        if (!element.Spacing().IsEmpty())
        {
            // Shrinks each side by half the spacing width.
            bounds.Inflate(-(element.Spacing().GetWidth() / 2f), -(element.Spacing().GetWidth() / 2f));
        }

        float offset = ChartPainter3.GetFontScale(element.Font());
        switch (element.Alignment())
        {
            case ShapeKind2.Right:
            case ShapeKind2.TopRight:
                bounds.X += offset;
                break;
            case ShapeKind2.Left:
            case ShapeKind2.TopLeft:
                bounds.Width -= offset;
                break;
        }

        // Keeps text between the slanted edges. For example, a width of 100 with an inset of 9.6
        // becomes 80.8.
        bounds.X += (float)element.Selection().GetX() + inset;
        bounds.Y += (float)element.Selection().GetY();
        bounds.Width -= inset * 2;

        // A box shorter than the font grows to the font height and moves up by half the
        // difference, so it stays vertically centred.
        if (bounds.Height < element.Font().Height)
        {
            float shift = (element.Font().Height - bounds.Height) / 2f;
            bounds = new RectangleF(bounds.X, bounds.Y - shift, bounds.Width, element.Font().Height);
        }

        ChartPainter3.DrawAxisLabel(canvas, element, bounds, element.Text(), element.Weight(),
                           element.Font(), element.Color(), element.Alignment(), element.Anchor());
    }
    #endregion
}
