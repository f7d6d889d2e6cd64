/*
 * Builds the hit result for a path-shaded fill. It takes the bounds from context.alau() and builds
 * a circle, rectangle or shape path according to ShadeType. It then maps that path from those
 * bounds onto the target rect and pairs it with a center point. The center comes from the same
 * context bounds after FillSettings insets them, and it is not passed through the rect transform.
 * Circle and rectangle paths are built in the context bounds' space and then transformed, while
 * shape paths are taken from the context as they are.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class PathFill2 : IHitTester
{
    /// <summary>
    /// Created lazily by the FillSettings getter, so reading it never yields null; assigning null
    /// just makes the next read create a new EdgeInsets.
    /// </summary>
    private EdgeInsets fillSettings;
    private DmlPathShadeType shadeType;

    public EdgeInsets FillSettings
    {
        get
        {
            return this.fillSettings ?? (this.fillSettings = new EdgeInsets());
        }
        set
        {
            this.fillSettings = value;
        }
    }

    public DmlPathShadeType ShadeType
    {
        get
        {
            return this.shadeType;
        }
        set
        {
            this.shadeType = value;
        }
    }

    /// <summary>
    /// The clone calls Clone on FillSettings rather than copying the reference, so the two fills do
    /// not hold the same settings object.
    /// </summary>
    public IHitTester Clone()
    {
        PathFill2 clone = new PathFill2();
        clone.ShadeType = this.ShadeType;
        clone.FillSettings = this.FillSettings.Clone();
        return clone;
    }

    public Hit Hit(RectangleF rect, ColorContext context, bool withFill)
    {
        PointF center = this.GetCenter(context.alau());
        ChartPath path = this.CreatePath(context, rect);
        RenderEntry entry = new RenderEntry(path, center);

        // The fill from Geometry2.yuq for the center point is attached only when the caller asks
        // for it.
        if (withFill)
            entry.rwd(Geometry2.yuq(context, center));
        return entry;
    }

    public bool SupportsFill
    {
        get
        {
            return true;
        }
    }

    /// <summary>
    /// Moves the source origin to zero, scales by the target-to-source width and height ratios,
    /// then moves to the target origin, applied in that order because each step is appended.
    /// Example: source (10,10,20,20) and target (0,0,40,40) send point (20,20) to (10,10), then to
    /// (20,20), then to (20,20). A zero source width or height makes the division yield an infinite
    /// or NaN factor.
    /// </summary>
    private TransformMatrix CreateTransform(RectangleF source, RectangleF target)
    {
        TransformMatrix matrix = new TransformMatrix();
        matrix.alhv(-source.X, -source.Y, MatrixOrder.Append);
        matrix.alhx(target.Width/source.Width, target.Height/source.Height, MatrixOrder.Append);
        matrix.alhv(target.X, target.Y, MatrixOrder.Append);
        return matrix;
    }

    private PointF GetCenter(RectangleF bounds)
    {
        RectangleF inset = this.FillSettings.InsetRectangle(bounds);
        return new PointF(inset.Left + inset.Width / 2, inset.Top + inset.Height / 2);
    }

    private ChartPath CreatePath(ColorContext context, RectangleF rect)
    {
        ChartPath retvar;
        switch (this.ShadeType)
        {
            case DmlPathShadeType.Circle:
                retvar= this.CreateCirclePath(context);
                break;
            case DmlPathShadeType.Rectangle:
                retvar= this.CreateRectanglePath(context);
                break;
            case DmlPathShadeType.Shape:
                retvar= this.CreateShapePath(context);
                break;
            // Any ShadeType other than the three handled values throws.
            default:
                throw new ArgumentOutOfRangeException();
        }

        this.ApplyTransform(context, retvar, rect);
        return retvar;
    }

    private ChartPath CreateRectanglePath(ColorContext context)
    {
        ChartPath path = new ChartPath();
        path.__n454f63ac30c8322997ef025e(PathFigure2.olh(context.alau()));
        return path;
    }

    private ChartPath CreateShapePath(ColorContext context)
    {
        ChartPath path;

        // With no path in the context an empty ChartPath is used, so the hit covers no area.
        if (null == context.alaw())
            path = new ChartPath();
        else
            path = context.alaw().jab();
        return path;
    }

    private ChartPath CreateCirclePath(ColorContext context)
    {
        PathFigure2 figure = new PathFigure2();
        RectangleF bounds = context.alau();
        PointF center = new PointF(bounds.Left + bounds.Width/2, bounds.Top + bounds.Height/2);
        // The radius is the distance from the center to the top-left corner, which is half the
        // diagonal, so the circle passes through all four corners. A 6 by 8 bounds gives radius 5
        // and a 10 by 10 circle.
        float radius = (float) Math.Sqrt((bounds.Left - center.X)*(bounds.Left - center.X) + (bounds.Top - center.Y)*(bounds.Top - center.Y));
        RectangleF circle = new RectangleF(center.X - radius, center.Y - radius, 2*radius, 2*radius);
        figure.olh(new EllipseArc(circle));
        ChartPath path = new ChartPath();
        path.__n454f63ac30c8322997ef025e(figure);
        return path;
    }

    private void ApplyTransform(ColorContext context, ChartPath path, RectangleF rect)
    {
        // Shape paths are left in their own coordinates, so rect has no effect for them.
        if (this.ShadeType == DmlPathShadeType.Shape)
            return;
        TransformMatrix matrix = this.CreateTransform(context.alau(), rect);
        path.izx(matrix);
    }
}
