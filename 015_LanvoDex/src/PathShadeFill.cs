/*
 * Builds a path gradient brush whose outline follows the element's shape, its bounding rectangle
 * or a circle around it, depending on ShadeType. BuildFill takes the gradient center from the
 * element bounds shrunk by the ShapeFill insets, gets the outline from CreatePath, and can apply a
 * matrix placed at that center. For the circle and rectangle kinds, the outline is built in the
 * element's bounds and then remapped onto the rectangle passed to BuildFill. The shape kind keeps
 * the element's own geometry unchanged.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.Fills;

internal class PathShadeFill : ColorTransform
{
    private RectangleInsets2 mFillRectangle;
    private DmlPathShadeType mPathShadeType;

    public RectangleInsets2 ShapeFill
    {
        get
        {
            // The insets are created on first read, so CloneFill and GetCenter always have insets
            // to work with.
            if (mFillRectangle == null)
                mFillRectangle = new RectangleInsets2();

            return mFillRectangle;
        }
        set { mFillRectangle = value; }
    }

    public DmlPathShadeType ShadeType
    {
        get { return mPathShadeType; }
        set { mPathShadeType = value; }
    }

    public ColorTransform CloneFill()
    {
        var renderer = new PathShadeFill();
        renderer.ShadeType = ShadeType;
        renderer.ShapeFill = ShapeFill.Clone();
        return renderer;
    }

    public BrushBase BuildFill(RectangleF A_0, ChartElementLayout A_1, bool A_2)
    {
        PointF pointF = GetCenter(A_1.Bounds);
        PathGeometry2 path = CreatePath(A_1, A_0);
        PathGradientBrush2 brush = new PathGradientBrush2(path, pointF);
        if (A_2)
            brush.SetTransform(MatrixFactory.CreateMatrixAt(A_1, pointF));

        return brush;
    }

    public bool IsShadeSupported
    {
        get { return true; }
    }

    private TransformMatrix CreateMatrix(RectangleF A_0, RectangleF A_1)
    {
        TransformMatrix matrix = new TransformMatrix();
        matrix.Translate(-A_0.X, -A_0.Y, MatrixOrder.Append);
        // Append order makes the steps run as written: move the source corner to the origin,
        // stretch, then move to the target corner. For source (10,10,20,20) and target
        // (0,0,40,40), point (30,30) goes to (20,20), then to (40,40).
        matrix.Scale(A_1.Width / A_0.Width, A_1.Height / A_0.Height, MatrixOrder.Append);
        matrix.Translate(A_1.X, A_1.Y, MatrixOrder.Append);
        return matrix;
    }

    private PointF GetCenter(RectangleF A_0)
    {
        RectangleF rectangleF = ShapeFill.Inset(A_0);
        return new PointF(rectangleF.Left + rectangleF.Width / 2f, rectangleF.Top + rectangleF.Height / 2f);
    }

    private PathGeometry2 CreatePath(ChartElementLayout A_0, RectangleF A_1)
    {
        PathGeometry2 path = null;
        switch (mPathShadeType)
        {
            case DmlPathShadeType.Shape:
                path = MapFromShape(A_0);
                break;
            case DmlPathShadeType.Circle:
                path = MapFromCircleAroundCenter(A_0);
                break;
            case DmlPathShadeType.Rectangle:
                path = MapFromShapeRectangle(A_0);
                break;
            default:
                // Any ShadeType value other than the three handled ones is rejected here.
                throw new ArgumentOutOfRangeException();
        }

        EnsureFillPath(A_0, path, A_1);

        return path;
    }

    private PathGeometry2 MapFromShapeRectangle(ChartElementLayout A_0)
    {
        PathGeometry2 path = new PathGeometry2();
        path.AddElement(PathBuilder4.FromRectangle(A_0.Bounds));
        return path;
    }

    private PathGeometry2 MapFromShape(ChartElementLayout A_0)
    {
        if (A_0.Format == null)
            return new PathGeometry2();

        return A_0.Format.Duplicate();
    }

    private PathGeometry2 MapFromCircleAroundCenter(ChartElementLayout A_0)
    {
        PathBuilder4 builder = new PathBuilder4();
        RectangleF shapeRectangle = A_0.Bounds;
        PointF pointF = new PointF(shapeRectangle.Left + shapeRectangle.Width / 2f, shapeRectangle.Top + shapeRectangle.Height / 2f);
        // The radius is the distance from the top-left corner to the center, which is half the
        // diagonal, so the circle passes through all four corners. A 6 by 8 rectangle gives radius
        // 5.
        float num = (float)Math.Sqrt((shapeRectangle.Left - pointF.X) * (shapeRectangle.Left - pointF.X) + (shapeRectangle.Top - pointF.Y) * (shapeRectangle.Top - pointF.Y));
        RectangleF rect = new RectangleF(pointF.X - num, pointF.Y - num, num * 2f, num * 2f);
        builder.AddElements(new ArcBezierBuilder(rect));
        PathGeometry2 path = new PathGeometry2();
        path.AddElement(builder);
        return path;
    }

    private void EnsureFillPath(ChartElementLayout A_0, PathGeometry2 A_1, RectangleF A_2)
    {
        if (ShadeType == DmlPathShadeType.Shape)
            return;

        TransformMatrix matrix = CreateMatrix(A_0.Bounds, A_2);
        A_1.ApplyEffect(matrix);
    }
}
