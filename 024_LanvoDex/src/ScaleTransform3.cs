/*
 * Holds horizontal and vertical scale factors, and the one-argument constructor uses the same
 * factor for both. ToMatrix builds a new Matrix on every call, so changing ScaleX or ScaleY later
 * has no effect on matrices already returned.
 */
using System.Drawing.Drawing2D;

internal class ScaleTransform3 : TransformBase
{
    private float scaleX;

    private float scaleY;

    public ScaleTransform3(float sx) : this(sx, sx)
    {
    }

    public ScaleTransform3(float sx, float sy)
    {
        this.scaleX = sx;
        this.scaleY = sy;
    }

    internal override Matrix ToMatrix()
    {
        Matrix matrix = new Matrix();
        matrix.Scale(this.ScaleX, this.ScaleY);
        return matrix;
    }

    public float ScaleX
    {
        get
        {
            return this.scaleX;
        }
        set
        {
            this.scaleX = value;
        }
    }

    public float ScaleY
    {
        get
        {
            return this.scaleY;
        }
        set
        {
            this.scaleY = value;
        }
    }
}
