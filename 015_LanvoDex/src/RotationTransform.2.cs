internal partial class RotationTransform : TransformBase
{
    public RotationTransform(float angle)
    {
        Angle = angle;
    }

    public float Angle
    {
        get
        {
            return xbt;
        }
        set
        {
            xbt = value;
        }
    }

    /// <summary>
    /// Sets the angle through the one-argument constructor, then the pivot point.
    /// </summary>
    public RotationTransform(float angle, float centerX, float centerY)
        : this(angle)
    {
        CenterX = centerX;
        CenterY = centerY;
    }

    public float CenterX
    {
        get
        {
            return xbu;
        }
        set
        {
            xbu = value;
        }
    }

    public float CenterY
    {
        get
        {
            return xbv;
        }
        set
        {
            xbv = value;
        }
    }

    internal override System.Drawing.Drawing2D.Matrix ToMatrix
    {
        get
        {
            // Translate, Rotate and Translate each prepend by default, so a point is first shifted
            // by minus the center, turned by Angle degrees, then shifted back; for Angle 90 and
            // center (1, 1), point (2, 1) goes to (1, 0), then (0, 1), then (1, 2). Each get
            // returns a new Matrix that the caller should dispose.
            System.Drawing.Drawing2D.Matrix matrix = new System.Drawing.Drawing2D.Matrix();
            matrix.Translate(CenterX, CenterY);
            matrix.Rotate(Angle);
            matrix.Translate(-CenterX, -CenterY);
            return matrix;
        }
    }
}
