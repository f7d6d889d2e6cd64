/*
 * Keeps a shape's own width, height and offset next to the base values aioi, aiok, aiom and aioo,
 * and derives scale factors and matrices from how they differ. Each scale is the base size divided
 * by the own size, falling back to 1 when either one is zero. BuildMatrix maps own coordinates
 * onto the base values. ScaleBy, Translate and CopyTo update the own fields together with the
 * base, and Normalize aligns them.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class TransformableShape : AnnotationActionTarget
{
    private double height;
    private double width;
    private double offsetX;
    private double offsetY;

    public double Width
    {
        get { return width; }
        set { width = value; }
    }

    public double Height
    {
        get { return height; }
        set { height = value; }
    }

    public PointF Offset
    {
        get { return new PointF((float)OffsetX, (float)OffsetY); }
        set
        {
            OffsetX = value.X;
            OffsetY = value.Y;
        }
    }

    public double OffsetX
    {
        get { return offsetX; }
        set { offsetX = value; }
    }

    public double OffsetY
    {
        get { return offsetY; }
        set { offsetY = value; }
    }

    /// <summary>
    /// The difference between the base value aiom and the own offset.
    /// </summary>
    public override double ExtentX
    {
        get { return aiom() - OffsetX; }
    }

    public override double ExtentY
    {
        get { return aioo() - OffsetY; }
    }

    public override float ScaleX
    {
        get
        {
            float factor = 1f;
            return factor * GetHorizontalScale();
        }
    }

    public override float ScaleY
    {
        get
        {
            float factor = 1f;
            return factor * GetVerticalScale();
        }
    }

    /// <summary>
    /// Midpoint of the own rectangle: offset (10, 20) with size 40 by 60 gives (30, 50).
    /// </summary>
    public PointF Center
    {
        get { return new PointF((float)(OffsetX + Width / 2d), (float)(OffsetY + Height / 2d)); }
    }

    /// <summary>
    /// Each Append step applies after the previous one, so Center first moves to the origin, is
    /// then scaled, and then moves to the point from __n73475cb40a568e8da8a045ce.
    /// </summary>
    public TransformMatrix GetRotationMatrix(double scaleX, double scaleY)
    {
        TransformMatrix matrix = new TransformMatrix();
        PointF center = Center;
        PointF target = __n73475cb40a568e8da8a045ce();
        matrix.agyn(-center.X, -center.Y, MatrixOrder.Append);
        matrix.agyp((float)scaleX, (float)scaleY, MatrixOrder.Append);
        matrix.agyn(target.X, target.Y, MatrixOrder.Append);
        return matrix;
    }

    public override TransformMatrix GetFullTransform()
    {
        // The matrix from __n44cb730c420480a0477b505a is appended, so it applies after the one
        // from aiop.
        TransformMatrix matrix = aiop();
        TransformMatrix other = __n44cb730c420480a0477b505a();
        matrix.agyn(other, MatrixOrder.Append);
        return matrix;
    }

    /// <summary>
    /// Maps x to scaleX * x + (aiom - scaleX * OffsetX), which places OffsetX on aiom. For example,
    /// aioi 200, Width 100, aiom 50 and OffsetX 10 give scaleX 2 and dx 30, so x = 10 maps to 50.
    /// </summary>
    public override TransformMatrix BuildMatrix()
    {
        float scaleY = GetVerticalScale();
        float scaleX = GetHorizontalScale();
        float dx = (float)(aiom() - scaleX * OffsetX);
        float dy = (float)(aioo() - scaleY * OffsetY);
        return new TransformMatrix(scaleX, 0f, 0f, scaleY, dx, dy);
    }

    /// <summary>
    /// Returns 1 rather than dividing by a zero Height, and also when aiok is zero.
    /// </summary>
    private float GetVerticalScale()
    {
        if (aiok() != 0d && Height != 0d)
        {
            return (float)(aiok() / Height);
        }
        return 1f;
    }

    private float GetHorizontalScale()
    {
        if (aioi() != 0d && Width != 0d)
        {
            return (float)(aioi() / Width);
        }
        return 1f;
    }

    /// <summary>
    /// Copies the base values into the own fields, so that with nonzero sizes both scales become 1
    /// and BuildMatrix becomes the identity.
    /// </summary>
    public void Normalize()
    {
        Width = aioi();
        Height = aiok();
        OffsetX = aiom();
        OffsetY = aioo();
    }

    public override void ScaleBy(double scaleX, double scaleY)
    {
        // The base scales its own state first. The offset is then scaled about the point from
        // __n73475cb40a568e8da8a045ce, and the size by the same factors. With that point at (0, 0)
        // and factors of 2, offset (5, 5) becomes (10, 10).
        base.ScaleBy(scaleX, scaleY);
        TransformMatrix matrix = new TransformMatrix();
        PointF origin = __n73475cb40a568e8da8a045ce();
        matrix.agyn(-origin.X, -origin.Y, MatrixOrder.Append);
        matrix.agyp((float)scaleX, (float)scaleY, MatrixOrder.Append);
        matrix.agyn(origin.X, origin.Y, MatrixOrder.Append);
        Offset = matrix.agyn(Offset);
        width *= scaleX;
        height *= scaleY;
    }

    public override AnnotationActionTarget Clone()
    {
        TransformableShape copy = new TransformableShape();
        CopyTo(copy);
        return copy;
    }

    public override void Translate(float dx, float dy)
    {
        // The own offset moves by the same amount as the base, which keeps ExtentX and ExtentY
        // consistent.
        base.Translate(dx, dy);
        offsetX += dx;
        offsetY += dy;
    }

    protected void CopyTo(TransformableShape target)
    {
        // The base state is copied through aiog before the own fields. Clone applies this to a new
        // instance.
        aiog((AnnotationActionTarget)target);
        target.height = height;
        target.width = width;
        target.offsetX = offsetX;
        target.offsetY = offsetY;
    }
}
