/*
 * Extends FontSet with a second, own rectangle (OwnX, OwnY, OwnWidth, OwnHeight) and builds
 * matrices that map it onto the inherited bounds (OffsetX, OffsetY, Width, Height).
 * GetTranslationMatrix scales by the ratio of the two sizes and shifts the own origin onto the
 * offset, and the inherited rotation step is appended after it. Scale and Translate move both
 * rectangles together, and SyncFromBase resets the own rectangle to the bounds. Clone and CopyTo
 * carry the own rectangle along with the base fields.
 */
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Runtime.CompilerServices;

// ReSharper disable once CheckNamespace
internal class Destination : FontSet
{
    #region Private Data Members

    private double ownHeight = 0f;
    private double ownWidth = 0f;
    private double ownX = 0f;
    private double ownY = 0f;

    #endregion

    #region Public Properties

    public double OwnWidth
    {
        get
        {
            return ownWidth;
        }
        set
        {
            ownWidth = value;
        }
    }

    public double OwnHeight
    {
        get
        {
            return ownHeight;
        }
        set
        {
            ownHeight = value;
        }
    }

    [SpecialName]
    public PointF GetOwnLocation()
    {
        return new PointF((float)OwnX, (float)OwnY);
    }

    [SpecialName]
    public void SetOwnLocation(PointF location)
    {
        OwnX = location.X;
        OwnY = location.Y;
    }

    public double OwnX
    {
        get
        {
            return ownX;
        }
        set
        {
            ownX = value;
        }
    }

    public double OwnY
    {
        get
        {
            return ownY;
        }
        set
        {
            ownY = value;
        }
    }

    #endregion

    #region Derived Properties

    [SpecialNameAttribute()]
    public override double GetLeft()
    {
        return OffsetX - OwnX;
    }

    [SpecialNameAttribute()]
    public override double GetTop()
    {
        return OffsetY - OwnY;
    }

    [SpecialNameAttribute()]
    public override float GetScaleFactorX()
    {
        return 1 * GetScaleX();
    }

    [SpecialNameAttribute()]
    public override float GetScaleFactorY()
    {
        return 1 * GetScaleY();
    }

    #endregion

    #region Methods

    [SpecialNameAttribute()]
    public PointF GetOwnCenter()
    {
        return new PointF((float)(OwnX + OwnWidth / 2), (float)(OwnY + OwnHeight / 2));
    }

    /// <summary>Returns a transformation matrix which scales by
    /// <paramref name="scaleX"/> and <paramref name="scaleY"/> on the x- and y-axis,
    /// respectively, and which maps the center of the own rectangle onto the
    /// center of the bounds.</summary>
    /// <param name="scaleX">The x-component of the scale.</param>
    /// <param name="scaleY">The y-component of the scale.</param>
    public TransformMatrix GetScaleMatrix(double scaleX, double scaleY)
    {
        TransformMatrix matrix = new TransformMatrix();
        PointF ownCenter = GetOwnCenter();
        // Appended in order: the own centre is moved to the origin, scaled, then moved onto the
        // centre of the bounds.
        PointF center = GetAbsoluteCenter();
        matrix.Translate(-ownCenter.X, -ownCenter.Y, MatrixOrder.Append);
        matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
        matrix.Translate(center.X, center.Y, MatrixOrder.Append);
        return matrix;
    }

    public override TransformMatrix GetTransformMatrix()
    {
        TransformMatrix matrix = GetTranslationMatrix();
        TransformMatrix rotation = GetRotationMatrix();
        matrix.Multiply(rotation, MatrixOrder.Append);
        return matrix;
    }

    public override TransformMatrix GetTranslationMatrix()
    {
        float scaleY = GetScaleY();

        float scaleX = GetScaleX();

        // dx is chosen so that OwnX lands on OffsetX. With OwnX 10, OwnWidth 50, OffsetX 100 and
        // Width 200, the scale is 4 and dx is 60, so 10 maps to 100 and 60 maps to 300, the right
        // edge of the bounds.
        float dx = (float)(OffsetX - scaleX * OwnX);

        float dy = (float)(OffsetY - scaleY * OwnY);

        return new TransformMatrix(scaleX, 0, 0, scaleY, dx, dy);
    }

    private float GetScaleY()
    {
        // A zero size on either side would give a zero, infinite or NaN scale, so the matrix keeps
        // a scale of 1 instead.
        if (Height == 0d) return 1;
        if (OwnHeight == 0d) return 1;

        return (float)(Height / OwnHeight);
    }

    private float GetScaleX()
    {
        if (Width == 0d) return 1;
        if (OwnWidth == 0d) return 1;

        return (float)(Width / OwnWidth);
    }

    public void SyncFromBase()
    {
        // After this both scales are 1 and dx and dy are 0, so GetTranslationMatrix returns the
        // identity.
        OwnWidth = Width;
        OwnHeight = Height;
        OwnX = OffsetX;
        OwnY = OffsetY;
    }

    public override void Scale(double scaleX, double scaleY)
    {
        // The base scales the bounds about their centre first, and that centre does not move under
        // its own scaling. The own location is then scaled about the same point, so both
        // rectangles keep their relative placement.
        base.Scale(scaleX, scaleY);
        TransformMatrix matrix = new TransformMatrix();
        PointF center = GetAbsoluteCenter();
        matrix.Translate(-center.X, -center.Y, MatrixOrder.Append);
        matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
        matrix.Translate(center.X, center.Y, MatrixOrder.Append);
        SetOwnLocation(matrix.TransformPoint(GetOwnLocation()));
        ownWidth *= scaleX;
        ownHeight *= scaleY;
    }

    public override FontSet Clone()
    {
        Destination copy = new Destination();
        CopyTo(copy);
        return copy;
    }

    public override void Translate(float dx, float dy)
    {
        base.Translate(dx, dy);
        // Both rectangles move by the same amount, so the own rectangle keeps its place relative
        // to the bounds.
        ownX = ownX + dx;
        ownY = ownY + dy;
    }

    protected void CopyTo(Destination target)
    {
        // The cast selects the FontSet overload; without it the call would resolve to this method
        // and recurse endlessly.
        CopyTo((FontSet)target);
        target.ownHeight = ownHeight;
        target.ownWidth = ownWidth;
        target.ownX = ownX;
        target.ownY = ownY;
    }

    #endregion
}
