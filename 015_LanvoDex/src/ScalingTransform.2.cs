/*
 * Stores a scale factor for each axis and builds a fresh GDI+ Matrix that applies only that
 * scaling.
 */
using System.Drawing.Drawing2D;

internal class ScalingTransform : TransformBase2
{
    private float scaleX;
    private float scaleY;

    /// <summary>
    /// One factor scales both axes equally: 2 becomes (2, 2).
    /// </summary>
    public ScalingTransform(float scale)
        : this(scale, scale)
    {
    }

    public ScalingTransform(float scaleX, float scaleY)
    {
        this.scaleX = scaleX;
        this.scaleY = scaleY;
    }

    internal override Matrix GetTransform()
    {
        // A new Matrix starts as identity, so the result holds only the scale; each call returns a
        // new disposable object.
        Matrix matrix = new Matrix();
        matrix.Scale(ScaleX, ScaleY);
        return matrix;
    }

    public float ScaleX
    {
        get { return scaleX; }
        set { scaleX = value; }
    }

    public float ScaleY
    {
        get { return scaleY; }
        set { scaleY = value; }
    }
}
