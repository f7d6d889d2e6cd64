/*
 * Holds a rectangle, given by its offset and size, together with two mirror flags and a rotation
 * angle, and turns them into transformation matrices. GetTransformMatrix appends GetRotationMatrix
 * after GetTranslationMatrix. Both are virtual, so a subclass can change the translation step
 * while keeping the mirror and rotation step. Scale and Translate edit the rectangle in place,
 * while Clone and CopyTo duplicate every field.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class FontSet
{
    /// <summary>
    /// When true, GetRotationMatrix mirrors the x axis about the absolute centre.
    /// </summary>
    private bool visible;
    private double height;
    /// <summary>
    /// Rotation applied by GetRotationMatrix, read through GetDegrees.
    /// </summary>
    private RotationAngle fill = new RotationAngle();
    /// <summary>
    /// When true, GetRotationMatrix mirrors the y axis about the absolute centre.
    /// </summary>
    private bool flipped;
    private double width;
    private double offsetX;
    private double offsetY;

    public bool Visible
    {
        get
        {
            return visible;
        }
        set
        {
            visible = value;
        }
    }

    public bool Flipped
    {
        get
        {
            return flipped;
        }
        set
        {
            flipped = value;
        }
    }

    public RotationAngle Fill
    {
        get
        {
            return fill;
        }
        set
        {
            fill = value;
        }
    }

    public double Width
    {
        get
        {
            return width;
        }
        set
        {
            width = value;
        }
    }

    public double Height
    {
        get
        {
            return height;
        }
        set
        {
            height = value;
        }
    }

    public double OffsetX
    {
        get
        {
            return offsetX;
        }
        set
        {
            offsetX = value;
        }
    }

    public double OffsetY
    {
        get
        {
            return offsetY;
        }
        set
        {
            offsetY = value;
        }
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public PointF GetLocation()
    {
        return new PointF((float)OffsetX, (float)OffsetY);
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public void SetLocation(PointF location)
    {
        OffsetX = (double)location.X;
        OffsetY = (double)location.Y;
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public RectangleF GetBounds()
    {
        return new RectangleF((float)OffsetX, (float)OffsetY, (float)Width, (float)Height);
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public virtual PointF GetCenter()
    {
        // Centre relative to the offset, unlike GetAbsoluteCenter, which adds OffsetX and OffsetY.
        return new PointF((float)(Width / 2), (float)(Height / 2));
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public virtual PointF GetAbsoluteCenter()
    {
        return new PointF((float)(OffsetX + Width / 2), (float)(OffsetY + Height / 2));
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public virtual float GetScaleFactorX()
    {
        // Virtual hooks that default to 1; Destination returns its size ratio here.
        return 1;
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public virtual float GetScaleFactorY()
    {
        return 1;
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public virtual double GetLeft()
    {
        return OffsetX;
    }

    [System.Runtime.CompilerServices.SpecialNameAttribute()]
    public virtual double GetTop()
    {
        return OffsetY;
    }

    public SizeF GetSize()
    {
        return new SizeF((float)Width, (float)Height);
    }

    public virtual TransformMatrix GetTranslationMatrix()
    {
        // Pure translation by the offset, with no scaling.
        TransformMatrix matrix = new TransformMatrix(1, 0, 0, 1, (float)OffsetX, (float)OffsetY);

        return matrix;
    }

    public virtual TransformMatrix GetTransformMatrix()
    {
        TransformMatrix matrix = GetTranslationMatrix();
        TransformMatrix rotation = GetRotationMatrix();
        // Append applies the rotation step after the translation, so mirroring and rotation act on
        // the already placed shape around its absolute centre.
        matrix.Multiply(rotation, MatrixOrder.Append);
        return matrix;
    }

    public virtual TransformMatrix GetRotationMatrix()
    {
        TransformMatrix matrix = new TransformMatrix();
        // Moves the absolute centre to the origin, mirrors according to Visible and Flipped,
        // rotates by the Fill angle, and moves back, so the shape turns in place.
        PointF center = GetAbsoluteCenter();
        matrix.Translate(-center.X, -center.Y, MatrixOrder.Append);
        float scaleX = 1;
        if (Visible) scaleX = -1;
        float scaleY = 1;
        if (Flipped) scaleY = -1;
        matrix.Scale(scaleX, scaleY, MatrixOrder.Append);
        matrix.Rotate((float)Fill.GetDegrees(), MatrixOrder.Append);
        matrix.Translate(center.X, center.Y, MatrixOrder.Append);
        return matrix;
    }

    public virtual void Scale(double scaleX, double scaleY)
    {
        TransformMatrix matrix = new TransformMatrix();
        // Scales about the absolute centre, so the centre stays fixed. For example, offset (0, 0),
        // size 100×50 and scale 2 move the location to (−50, −25) and the size to 200×100, keeping
        // the centre at (50, 25).
        PointF center = GetAbsoluteCenter();
        matrix.Translate(-center.X, -center.Y, MatrixOrder.Append);
        matrix.Scale((float)scaleX, (float)scaleY, MatrixOrder.Append);
        matrix.Translate(center.X, center.Y, MatrixOrder.Append);
        SetLocation(matrix.TransformPoint(GetLocation()));
        width *= scaleX;
        height *= scaleY;
    }

    public virtual void Translate(float dx, float dy)
    {
        offsetX = offsetX + dx;
        offsetY = offsetY + dy;
    }

    public virtual FontSet Clone()
    {
        // Virtual so that Destination can return its own type along with its extra fields.
        FontSet copy = new FontSet();
        CopyTo(copy);
        return copy;
    }

    protected void CopyTo(FontSet target)
    {
        target.visible = visible;
        target.height = height;
        target.fill = fill;
        target.flipped = flipped;
        target.width = width;
        target.offsetX = offsetX;
        target.offsetY = offsetY;
    }
}
