internal partial class SoftEdgesEffect : ShapeEffect
{
    /// <summary>
    /// Defaults the units to EMU; the other constructor takes them explicitly.
    /// </summary>
    internal SoftEdgesEffect(ShapeRenderContext context)
        : this(context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }

    internal SoftEdgesEffect(ShapeRenderContext context, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
        : base(context, units)
    {
    }

    /// <summary>
    /// Renders the group at 200 dpi on a transparent background, cuts its opacity with a blurred
    /// edge mask, and returns a new group holding only that bitmap as one image node.
    /// </summary>
    public override RenderGroup Apply(RenderGroup group)
    {
        byte[] image = this.RenderToBitmap(group, 200f, ColorValue2.Transparent);
        byte[] mask = CreateEdgeMask(group);
        byte[] maskedImage = ApplyMask(image, mask);
        // Bounds come from the unshrunk group, so the image sits over the area of the original
        // shapes.
        System.Drawing.RectangleF bounds = GetBoundsCalculator().GetBounds((RenderNode)group);
        ImageNode imageNode = new ImageNode(bounds.Location, bounds.Size, maskedImage);
        RenderGroup result = new RenderGroup();
        result.Add((RenderNode)imageNode);
        return result;
    }

    private byte[] CreateEdgeMask(RenderGroup group)
    {
        // The mask is rendered at 96 dpi when an image format other than the default is set and at
        // 48 dpi otherwise; ApplyMask later stretches it to the size of the 200 dpi image.
        if (RenderingOptions.GetCurrent().GetImageFormat() != default(LanvoDex.General.Paper.Base.FileFormat))
        {
            return this.RenderSoftMask(group, 96f);
        }

        return this.RenderSoftMask(group, 48f);
    }

    private byte[] RenderSoftMask(RenderGroup group, float dpi)
    {
        // Shrinking by Radius before blurring leaves a band in which the blur fades the mask
        // toward the original outline.
        RenderGroup shrunk = NodeShrinker.Shrink((RenderNode)group, (float)Radius);
        double scale = dpi / 96f;
        int blurRadius = (int)BlurHelper.AdjustRadius((int)(Radius * scale));
        // At low resolution a small radius scales to almost nothing: at 48 dpi the scale is 0.5,
        // so Radius 4 gives 2 before adjustment; if the adjusted blur is 2 or less, the mask is
        // redone at 96 dpi with the unscaled radius.
        if (blurRadius <= 2 && !MathUtil.AreEqual((double)dpi, 96d))
        {
            dpi = 96f;
            blurRadius = (int)BlurHelper.AdjustRadius((int)Radius);
        }

        // The shrunk shapes are drawn on white, the same color passed to the color-key filter
        // before the blur runs.
        byte[] bitmap = this.RenderToBitmap(shrunk, dpi, ColorValue2.White);
        using (RasterImage image = new RasterImage(bitmap))
        {
            ColorKeyFilter filter = new ColorKeyFilter(ColorValue2.White, 0);
            image.ApplyFilter(filter);
            BlurFilter blur = new BlurFilter(image);
            blur.Apply(blurRadius, false, true);
            return blur.ToBytes();
        }
    }

    private static byte[] ApplyMask(byte[] imageData, byte[] maskData)
    {
        byte[] result;
        using (RasterImage image = new RasterImage(imageData))
        {
            using (RasterImage mask = new RasterImage(image.GetWidth(), image.GetHeight()))
            {
                using (RasterImage source = new RasterImage(maskData))
                {
                    // Drawing the whole mask into a rectangle the size of the image scales it to
                    // match, since the two were rendered at different resolutions.
                    System.Drawing.Rectangle sourceRect = new System.Drawing.Rectangle(0, 0, source.GetWidth(), source.GetHeight());
                    System.Drawing.Rectangle targetRect = new System.Drawing.Rectangle(0, 0, mask.GetWidth(), mask.GetHeight());
                    source.DrawTo(sourceRect, mask, targetRect);
                }

                for (int x = 0; x < image.GetWidth(); x++)
                {
                    for (int y = 0; y < image.GetHeight(); y++)
                    {
                        // Each pixel keeps its color and takes the lower of its own alpha and the
                        // mask's, so the mask can only make the image more transparent.
                        ColorValue2 color = new ColorValue2(image.GetPixel(x, y)),
                            maskColor = new ColorValue2(mask.GetPixel(x, y)),
                            blended = new ColorValue2(System.Math.Min(maskColor.GetAlpha(), color.GetAlpha()), color);
                        image.SetPixel(x, y, blended);
                    }
                }
            }

            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                image.Save(stream, LanvoDex.General.Paper.Base.FileFormat.Png);
                result = StreamUtil.ReadAllBytes(stream);
            }
        }

        return result;
    }

    public override bool IsRaster
    {
        get
        {
            return true;
        }
    }

    public override LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType EffectType
    {
        get
        {
            return LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects.DmlShapeEffectType.SoftEdges;
        }
    }

    internal double Radius
    {
        get
        {
            return radius;
        }
        set
        {
            radius = value;
        }
    }
}
