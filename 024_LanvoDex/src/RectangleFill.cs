/*
 * Builds a LinearGradientBrush2 over a rectangle that is turned by the value Transform.aovl()
 * returns. TransformBounds gets a matrix pivoting on the rectangle's centre from
 * GetRotationMatrix, widens the bounds with GetRotatedBounds to hold the moved corners, and
 * creates the brush over them with angle 0 and the Mirrored flag. It then hands the brush that
 * matrix and, if asked, a scale from the StyleContext. A null matrix stands for no turn and leaves
 * the bounds as they are.
 */
using System;
using System.Drawing;

internal class RectangleFill : IShapeTransform
{
    private bool mirrored;
    private AffineTransform transform = new AffineTransform();

    public RectangleFill()
    {
    }

    public AffineTransform Transform
    {
        get { return transform; }
        set { transform = value; }
    }

    public bool Mirrored
    {
        get { return mirrored; }
        set { mirrored = value; }
    }

    public bool IsEnabled
    {
        // Reports false whatever Transform and Mirrored hold.
        get { return false; }
    }

    public IShapeTransform Clone()
    {
        RectangleFill fill = new RectangleFill();
        fill.Transform = Transform;
        fill.Mirrored = Mirrored;
        return fill;
    }

    public BrushBase TransformBounds(RectangleF bounds, StyleContext context, bool applyScale)
    {
        TransformMatrix2 rotation = GetRotationMatrix(bounds);
        RectangleF rotatedBounds = GetRotatedBounds(bounds, rotation);
        LinearGradientBrush2 brush = new LinearGradientBrush2(rotatedBounds, 0d, Mirrored);
        brush.rwd(rotation);
        if (applyScale)
        {
            TransformMatrix2 scale = MatrixFactory2.CreateScale(context);
            // When the brush has no matrix yet, by alhg's null test, the scale is set through rwd;
            // otherwise it goes to alhg on the brush's existing matrix.
            if (TransformMatrix2.alhg(brush.rwc(), (TransformMatrix2)null))
            {
                brush.rwd(scale);
            }
            else
            {
                brush.rwc().alhg(scale);
            }
        }
        return brush;
    }

    private static RectangleF GetRotatedBounds(RectangleF bounds, TransformMatrix2 matrix)
    {
        // GetRotationMatrix returns null when ajqv holds for the value, so the bounds pass through
        // unchanged.
        if (TransformMatrix2.alhg(matrix, (TransformMatrix2)null))
        {
            return bounds;
        }

        PointF[] points = new PointF[]
        {
            new PointF(bounds.Left, bounds.Top),
            new PointF(bounds.Right, bounds.Top),
            new PointF(bounds.Right, bounds.Bottom),
            new PointF(bounds.Left, bounds.Bottom)
        };
        matrix.alhe(points);

        float left = points[0].X;
        float right = points[0].X;
        float top = points[0].Y;
        float bottom = points[0].Y;
        // Takes the axis-aligned box around the four mapped corners; for example corners (1,5),
        // (4,2), (7,5) and (4,8) give left 1, top 2, right 7, bottom 8.
        foreach (PointF point in points)
        {
            left = Math.Min(point.X, left);
            right = Math.Max(point.X, right);
            top = Math.Min(point.Y, top);
            bottom = Math.Max(point.Y, bottom);
        }
        return RectangleF.FromLTRB(left, top, right, bottom);
    }

    private TransformMatrix2 GetRotationMatrix(RectangleF bounds)
    {
        if (MathUtil2.ajqv(Transform.aovl()))
        {
            return null;
        }

        TransformMatrix2 matrix = new TransformMatrix2();
        // The pivot is the centre of the bounds; for example bounds from (0,0) to (10,4) give
        // (5,2).
        PointF center = new PointF((bounds.Left + bounds.Right) / 2f, (bounds.Top + bounds.Bottom) / 2f);
        matrix.alhe((float)Transform.aovl(), center);
        return matrix;
    }
}
