/*
 * Builds a path gradient brush whose shape depends on the shade type: a copy of the context's
 * shape, a circle around the context bounds, or a rectangle of those bounds. TransformBounds gets
 * the center from the path info and the context bounds, builds the shape, maps it from the context
 * bounds onto the requested bounds, and wraps it with that center in a gradient, with a scale
 * matrix applied when asked. Path info is created on first access, so Clone and GetCenter never
 * receive a null one.
 */
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;
using System;
using System.Drawing;
using System.Drawing.Drawing2D;


internal class PathShadeFill : IShapeTransform
{
    private PathFillInfo pathInfo;
    private DmlPathShadeType shadeType;
    public PathFillInfo GetPathInfo() {
        if (this.pathInfo == null) {
			this.pathInfo = new PathFillInfo();
        }
        return this.pathInfo;
    }

    public void SetPathInfo(PathFillInfo value) {
        this.pathInfo = value;
    }

    public DmlPathShadeType ShadeType() {
        return this.shadeType;
    }

    public void SetShadeType(DmlPathShadeType value) {
        this.shadeType = value;
    }

    public IShapeTransform Clone() {
        PathShadeFill copy = new PathShadeFill();
        copy.SetShadeType(this.ShadeType());
        copy.SetPathInfo(this.GetPathInfo().ork());
        return copy;
    }

    public BrushBase TransformBounds(RectangleF bounds, StyleContext context, bool applyScale) {
        PointF center = this.GetCenter(context.alad());
        LineShape shape = this.CreateShape(context, bounds);
        IPathGradientDescriptor gradient = new IPathGradientDescriptor(shape, center);
        if (applyScale)
        {
            gradient.rwd(MatrixFactory2.CreateScaleAt(context, center));
        }
        return gradient;
    }
	
    public bool IsEnabled
    {
        get { return true; }
    }

    private TransformMatrix2 CreateMapping(RectangleF source, RectangleF target)
    {
        TransformMatrix2 matrix = new TransformMatrix2();
        // The steps are appended in order: move the source origin to zero, scale by the size
        // ratio, then move to the target. With source (10, 10, 20, 20) and target (0, 0, 40, 40),
        // the corner (30, 30) becomes (20, 20) and then (40, 40).
        matrix.alhe(-source.X, -source.Y, MatrixOrder.Append);
        matrix.alhg(target.Width / source.Width, target.Height / source.Height, MatrixOrder.Append);
        matrix.alhe(target.X, target.Y, MatrixOrder.Append);
        return matrix;
    }

    private PointF GetCenter(RectangleF bounds)
    {
        RectangleF area = this.GetPathInfo().ori(bounds);
        return new PointF(area.Left + area.Width / 2f, area.Top + area.Height / 2f);
    }

    private LineShape CreateShape(StyleContext context, RectangleF bounds)
    {
        LineShape shape;
        switch (this.ShadeType())
        {
            case DmlPathShadeType.Shape:
                shape = this.CopyContextShape(context);
                break;
            case DmlPathShadeType.Circle:
                shape = this.CreateCircleShape(context);
                break;
            case DmlPathShadeType.Rectangle:
                shape = this.CreateRectangleShape(context);
                break;
            default:
                // Any shade type other than the three handled here throws.
                throw new ArgumentOutOfRangeException();
        }
        this.ApplyMapping(context, shape, bounds);
        return shape;
    }

    private LineShape CreateRectangleShape(StyleContext context)
    {
        RectangleF area = context.alad();
        TreeNode path = PdfPath2.CreateRectangle(area);
        LineShape shape = new LineShape();
        shape.Add3(path);
        return shape;
    }

    private LineShape CopyContextShape(StyleContext context)
    {
        LineShape shape;
        if (context.alaf() == null)
        {
            // If the context has no shape, an empty shape is used.
            shape = new LineShape();
        }
        else
        {
			shape = context.alaf().izv();
        }
        return shape;
    }

    private LineShape CreateCircleShape(StyleContext context)
    {
        PdfPath2 path = new PdfPath2();
        RectangleF rectangle = context.alad();
        PointF center = new PointF(rectangle.Left + rectangle.Width / 2f, rectangle.Top + rectangle.Height / 2f);
        // The radius is the distance from the center to the top-left corner, which is half the
        // diagonal, so the circle passes through all four corners. A 60 by 80 rectangle gives a
        // radius of 50 and circle bounds of 100 by 100.
        float radius = (float) System.Math.Sqrt((rectangle.Left - center.X) * (rectangle.Left - center.X) + (rectangle.Top - center.Y) * (rectangle.Top - center.Y));
        RectangleF circleBounds = new RectangleF(center.X - radius, center.Y - radius, radius * 2f, radius * 2f);
        path.AddSegments(new ArcBezierBuilder(circleBounds));
        LineShape shape = new LineShape();
        shape.Add3(path);
        return shape;
    }

    private void ApplyMapping(StyleContext context, LineShape shape, RectangleF bounds)
    {
        // The mapping is skipped when the shade type is the enum's zero value.
        if (this.ShadeType() != default(DmlPathShadeType))
        {
            TransformMatrix2 matrix = this.CreateMapping(context.alad(), bounds);
            shape.izr(matrix);
        }
    }
}
