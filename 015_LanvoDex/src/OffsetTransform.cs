internal partial class OffsetTransform : TransformBase
{
    /// <summary>
    /// A_0 is the horizontal offset and A_1 the vertical one.
    /// </summary>
    public OffsetTransform(float A_0, float A_1)
    {
        this.zxf = A_0;
        this.zxg = A_1;
    }

    /// <summary>
    /// The one-argument form moves only horizontally; OffsetY starts at 0.
    /// </summary>
    public OffsetTransform(float A_0) : this(A_0, 0.000000f)
    {
    }

    public float OffsetX
    {
        get
        {
            return this.zxf;
        }
        set
        {
            this.zxf = value;
        }
    }

    public float OffsetY
    {
        get
        {
            return this.zxg;
        }
        set
        {
            this.zxg = value;
        }
    }

    /// <summary>
    /// Each read builds a new Matrix holding only a translation, for example (5, -2) maps (1, 1) to
    /// (6, -1); the caller owns and disposes it.
    /// </summary>
    internal override System.Drawing.Drawing2D.Matrix GetMatrix
    {
        get
        {
            System.Drawing.Drawing2D.Matrix j = new System.Drawing.Drawing2D.Matrix();
            j.Translate(this.OffsetX, this.OffsetY);
            return j;
        }
    }
}
