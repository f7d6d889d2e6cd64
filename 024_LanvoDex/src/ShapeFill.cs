/*
 * Builds a path-gradient brush layout for a shape. The shade type picks a measurement path: the
 * shape's own path, a circle enclosing its bounds, or its bounding rectangle. That path is mapped
 * from the shape's bounds onto the target bounds and paired with a center taken from the rectangle
 * the path shade computes. The path shade is created on first access, so the getter never returns
 * null.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;

using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class ShapeFill : IFill
{
    #region fields

    private PathShade pathShade;
    private DmlPathShadeType shadeType;

    #endregion

    #region properties

    /// <summary>
    /// Creates the path shade lazily, so Duplicate and centerOf always get a non-null value.
    /// </summary>
    public PathShade PathShade()
    {
        if (pathShade == null)
        {
            pathShade = new PathShade();
        }
        return pathShade;
    }

    public void PathShade(PathShade value)
    {
        pathShade = value;
    }

    public DmlPathShadeType ShadeType()
    {
        return shadeType;
    }

    public void ShadeType(DmlPathShadeType value)
    {
        shadeType = value;
    }

    #endregion

    #region methods

    /// <summary>
    /// Copies the shade type and stores what the path shade's Clone returns. Calling PathShade()
    /// here creates a path shade first if none is set.
    /// </summary>
    public IFill Duplicate()
    {
        ShapeFill f = new ShapeFill();
        f.ShadeType(ShadeType());
        f.PathShade(PathShade().Clone());
        return f;
    }

    IFill IFill.Duplicate()
    {
        return this.Duplicate();
    }

    /// <summary>
    /// When shadeShape is true, the brush also gets a transform from the geometry helper around the
    /// same center.
    /// </summary>
    public GradientSpec BuildLayout(RectangleF bounds, Context shape, bool shadeShape)
    {
        PointF center = centerOf(shape.Bounds());
        PdfPath2 measurement = buildMeasurement(shape, bounds);
        PathShadeBrush shadeBrush = new PathShadeBrush(measurement, center);
        if (shadeShape)
        {
            shadeBrush.SetBrush(GeometryHelper.ComputeTransform(shape, center));
        }
        return shadeBrush;
    }

    bool IFill.IsPathBased()
    {
        return this.IsPathBased();
    }

    public bool IsPathBased()
    {
        return true;
    }
    #endregion

    #region private methods

    /// <summary>
    /// Moves the source corner to the origin, scales by the ratio of the sizes, then moves to the
    /// target corner. Example: mapping (10,10,20,20) onto (0,0,40,40) takes (30,30) to (20,20),
    /// then to (40,40).
    /// </summary>
    private TransformMatrix3 mapRectangle(RectangleF from, RectangleF to)
    {
        TransformMatrix3 matrix = new TransformMatrix3();
        matrix.Translate(-from.X, -from.Y, MatrixOrder.Append);
        matrix.Scale(to.Width / from.Width, to.Height / from.Height, MatrixOrder.Append);
        matrix.Translate(to.X, to.Y, MatrixOrder.Append);
        return matrix;
    }

    private PointF centerOf(RectangleF bounds)
    {
        // Centers on the rectangle the path shade computes from the shape bounds, not on the raw
        // bounds.
        RectangleF imageBounds = PathShade().ComputeBounds(bounds);
        return new PointF(imageBounds.Left + imageBounds.Width / 2,
            imageBounds.Top + imageBounds.Height / 2);
    }

    private PdfPath2 buildMeasurement(Context shape, RectangleF bounds)
    {
        PdfPath2 value;
        switch (ShadeType())
        {
            case DmlPathShadeType.Shape:
                value = shapeMeasurement(shape);
                break;
            case DmlPathShadeType.Circle:
                value = circleMeasurement(shape);
                break;
            case DmlPathShadeType.Rectangle:
                value = rectangleMeasurement(shape);
                break;
            // Any shade type other than the three listed throws.
            default:
                throw new ArgumentOutOfRangeException();

        }
        adjustMeasurement(shape, value, bounds);
        return value;
    }

    private PdfPath2 rectangleMeasurement(Context shape)
    {
        PdfPath2 value = new PdfPath2();
        value.SetElement(PathFigure2.FromRectangle(shape.Bounds()));
        return value;
    }

    private PdfPath2 shapeMeasurement(Context shape)
    {
        PdfPath2 value;
        // Uses a clone of the shape's path; a shape with no path yields an empty path.
        if (shape.Path()!= null)
        {
            value = shape.Path().Clone();
        }
        else
        {
            value = new PdfPath2();
        }
        return value;
    }

    private PdfPath2 circleMeasurement(Context shape)
    {
        PdfPath2 value = new PdfPath2();
        PathFigure2 circlePath = new PathFigure2();
        RectangleF bounds = shape.Bounds();
        PointF center = new PointF(bounds.Left + bounds.Width / 2,
            bounds.Top + bounds.Height / 2);
        // The radius is half the diagonal, so the circle passes through the corners. Bounds of 6
        // by 8 give radius 5 and a 10 by 10 square around the center.
        float radius = (float)Math.Sqrt((bounds.Left - center.X) * (bounds.Left - center.X) +
                                        (bounds.Top - center.Y) * (bounds.Top - center.Y));
        RectangleF newEllipse = new RectangleF(center.X - radius, center.Y - radius,
            radius * 2, radius * 2);
        circlePath.Add(new EllipticalArc2(newEllipse));
        value.SetElement(circlePath);
        return value;
    }

    private void adjustMeasurement(Context shape, PdfPath2 value, RectangleF parentBounds)
    {
        // A shade type equal to the enum's zero value skips the mapping and stays in shape
        // coordinates.
        if (ShadeType() != default(DmlPathShadeType))
        {
            TransformMatrix3 matrix = mapRectangle(shape.Bounds(), parentBounds);
            value.Transform(matrix);
        }
    }
    #endregion
}
