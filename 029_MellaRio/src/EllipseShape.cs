/*
 * Builds a ring as two concentric ellipses in one path: the outer ellipse fills the shape's bounds
 * and the inner one is inset on every side by a fraction of the smaller side.
 */
#region

using System;
using System.Drawing;
using System.Drawing.Drawing2D;

#endregion

#region

#endregion

#region

#endregion

/// <summary>
///     Donut shape.
/// </summary>
internal class EllipseShape : ShapeRenderer7
{
    #region Constructors

    /// <summary>
    ///     Initialize new shape object instance.
    /// </summary>
    internal EllipseShape(Canvas canvas, float left, float top, ShapeStyle5 style) : base(canvas, left, top, style)
    {
    }

    #endregion

    #region Methods

    /// <summary>
    ///     Create donut path.
    /// </summary>
    /// <param name="rect">Bounding box.</param>
    /// <returns>Path for donut shape.</returns>
    internal override GraphicsPath CreateBasePath(RectangleF rect)
    {
        // Position comes from the renderer's original origin and size from Shape.Bounds(), not
        // from rect.
        var left = OriginalLeft;
        var top = OriginalTop;
        var width = Shape.Bounds().Width;
        var height = Shape.Bounds().Height;

        var thickness = 0.25f;

        if (Shape.Adjustments == null)
        {
            thickness = 0.25f;
        }
        else
        {
            if (Shape.Adjustments.Values.Count > 0)
            {
                // The first adjustment is in 1/100000 units, so 25000 gives 0.25; a null or empty
                // list also gives 0.25.
                thickness = Convert.ToSingle(Shape.Adjustments.Values[0]) / 100000;
            }
            else
            {
                thickness = 0.25f;
            }
        }

        var path = new GraphicsPath();
        var bounds = new RectangleF(left, top, width, height);

        path.AddEllipse(bounds);

        float size;
        if (width > height)
        {
            size = height;
        }
        else
        {
            size = width;
        }
        // Example: a 200 by 100 shape at 0.25 is inset by 25 on each side, leaving a 150 by 50
        // inner ellipse; under GraphicsPath's default Alternate fill mode the inner ellipse is
        // left unfilled.
        bounds.Inflate(-thickness * size, -thickness * size);
        path.AddEllipse(bounds);

        return path;
    }

    #endregion
}
