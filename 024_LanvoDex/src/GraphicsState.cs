/*
 * Render asks the clip for bytes based on the input. If there are none, it returns a plain
 * ColorResult. Otherwise it wraps the bytes in a PdfCanvas and applies, in order, the soft mask,
 * the bounds and shading, the optional center transform and the flip. Clip, Transform, Shading and
 * SoftMask create defaults on first read. Clone copies the flags and duplicates only those objects
 * already created.
 */
using System.Drawing;
using System.Drawing.Drawing2D;

internal class GraphicsState : BrushBase, IBrush
{
    private ClipPath clip;
    private ShadingPattern shading;
    private MaskData softMask;
    private sprᤪ transform;
    private uint renderFlags;
    private bool isVisible;

    public GraphicsState()
    {
        // The transform is created up front, but the getter re-creates it too, because the setter
        // accepts null.
        this.transform = new sprᤪ();
    }

    #region Properties

    public ClipPath Clip
    {
        get
        {
            if (this.clip == null)
                this.clip = new ClipPath();
            return this.clip;
        }
        set { this.clip = value; }
    }

    public uint RenderFlags
    {
        get { return this.renderFlags; }
        set { this.renderFlags = value; }
    }

    public bool IsVisible
    {
        get { return this.isVisible; }
        set { this.isVisible = value; }
    }

    public sprᤪ Transform
    {
        get
        {
            if (this.transform == null)
                this.transform = new sprᤪ();
            return this.transform;
        }
        set { this.transform = value; }
    }

    public ShadingPattern Shading
    {
        get
        {
            // When no shading was set, the default is a DeviceColorSpace.
            if (this.shading == null)
                this.shading = new DeviceColorSpace();
            return this.shading;
        }
        set { this.shading = value; }
    }

    internal MaskData SoftMask
    {
        get
        {
            if (this.softMask == null)
                this.softMask = new spr⃨();
            return this.softMask;
        }
        set { this.softMask = value; }
    }

    #endregion

    public override BrushResult Render(sprᲁ A_0)
    {
        byte[] bytes = this.Clip.ᜁ(A_0.ᜉ());
        // Null bytes mean there is nothing to draw, so the state renders as Color.ទ instead of a
        // canvas.
        if (bytes == null)
            return new ColorResult(Color.ទ);
        var canvas = new PdfCanvas(bytes);
        this.SoftMask.ᜀ(canvas, A_0, this.Clip.ᜁ());
        ApplyImageBounds(canvas, A_0, bytes);
        // The center transform and the flip are both appended with MatrixOrder.Append, so the flip
        // takes effect after the center transform.
        ApplyCenterTransform(canvas, A_0);
        ApplyFlip(canvas, A_0);
        return canvas;
    }

    public override void ᜀ(Brush A_0)
    {

    }

    public override BrushBase Clone()
    {
        var clone = new GraphicsState();
        clone.RenderFlags = this.RenderFlags;
        clone.IsVisible = this.IsVisible;
        if (this.transform != null)
        {
            clone.Transform = this.transform.ᜁ();
        }
        if (this.clip != null)
        {
            clone.Clip = this.clip.ᜃ();
        }
        if (this.shading != null)
        {
            clone.Shading = this.shading.ᜀ();
        }
        return clone;
    }

    public override Color ᜀ(sprᲁ A_0)
    {
        return Color.ᜋ;
    }

    internal RectangleF ComputeBounds(float A_0, float A_1)
    {
        // Intersects the rectangle returned by Transform.ᜀ with the original area. For example, if
        // it returns (30,0,100,50) for a 100×50 area, the bounds are (30,0,70,50). When the two do
        // not overlap, Intersect yields an empty rectangle.
        var rectangleF = new RectangleF(0.0f, 0.0f, A_0, A_1);
        var rectangleF2 = this.Transform.ᜀ(rectangleF);
        rectangleF2 = RectangleF.Intersect(rectangleF2, rectangleF);
        return rectangleF2;
    }

    private void ApplyImageBounds(PdfCanvas A_0, sprᲁ A_1, byte[] A_2)
    {
        PdfMatrix matrix = sprἁ.eaf(A_2);
        matrix = ApplyRenderScale(matrix);
        // The two values read from the scaled matrix become the width and height of the area
        // passed to ComputeBounds.
        A_0.ᜀ(ComputeBounds((float) matrix.ᜁ(), (float) matrix.ᜎ()));
        Shading.ᜀ(A_0, A_1, matrix);
    }

    private PdfMatrix ApplyRenderScale(PdfMatrix A_0)
    {
        // A RenderFlags value of zero keeps the matrix as is. Any other value keeps the first four
        // components and passes the flag twice, so 2 gives PdfMatrix.ᜀ(a, b, c, d, 2, 2).
        if (this.RenderFlags == 0)
            return A_0;
        return PdfMatrix.ᜀ(A_0.ᜌ(), A_0.ᜉ(), A_0.ᜐ(), A_0.ᜂ(), this.RenderFlags, this.RenderFlags);
    }

    private void ApplyCenterTransform(PdfCanvas A_0, sprᲁ A_1)
    {
        // This step runs only when IsVisible is true. It pivots on the midpoint of A_1.ᜀ(), so a
        // 200×100 size gives the point (100,50).
        if (!this.IsVisible)
            return;
        var x = A_1.ᜀ().Width/2f;
        var y = A_1.ᜀ().Height/2f;
        var matrix = TransformFactory.ᜀ(A_1, new PointF(x, y));
        A_0.ᜉ().ᜀ(matrix, MatrixOrder.Append);
    }

    private void ApplyFlip(PdfCanvas A_0, sprᲁ A_1)
    {
        // Each offset is the full width or height only when the matching factor is negative, and
        // zero otherwise. For example, ᜂ() = -1 with width 200 gives x = 200.
        float x = A_1.ᜂ() < 0.0 ? A_1.ᜀ().Width : 0.0f;
        float y = A_1.ᜁ() < 0.0 ? A_1.ᜀ().Height : 0.0f;
        var matrix = new AffineMatrix((float) A_1.ᜂ(), (float) 0, (float) 0, (float) A_1.ᜁ(), x, y);
        A_0.ᜉ().ᜀ(matrix, MatrixOrder.Append);
    }
}
