/*
 * Produces a soft-edged raster copy of a shape group. Apply renders the group at 200 dpi, then
 * builds an alpha mask: the group is grown by Radius, rendered at 96 or 48 dpi depending on effect
 * quality, and blurred. ApplyMask stretches that mask to the image size and keeps the lower of the
 * two alphas per pixel, so the mask can only fade the image. The PNG result becomes the only child
 * of a new GroupNode, placed at the source group's bounds. Radius is 0 until it is set, so set it
 * before calling Apply.
 */
using System;
using System.Drawing;
using System.IO;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing.Rendering.Dml.ShapeEffects;
using LanvoDex.General.Paper.Drawing.Rendering.Ps;

internal class SoftEdgesEffect : ShapeEffect
{
    private double radius;

    /// <summary>
    /// Measurements default to PsUnits.Emu.
    /// </summary>
    internal SoftEdgesEffect(RenderContext context) : this(context, PsUnits.Emu) { }

    internal SoftEdgesEffect(RenderContext context, PsUnits units) : base(context, units) { }

    public override GroupNode Apply(GroupNode node)
    {
        // The image is rendered at a higher dpi than the mask; ApplyMask scales the mask up to
        // this image's size.
        byte[] pnmImageSegmentSoft = RenderToImage(node, 200f, ArgbColor.Empty);
        byte[] pnmMaskSegment = CreateMask(node);
        byte[] outputBuffer = ApplyMask(pnmImageSegmentSoft, pnmMaskSegment);

        // The raster is placed at the source group's bounds, so it takes the same area on the page
        // as the shapes it replaces.
        RectangleF regionRect = GetBoundsCalculator().GetBounds(node);
        ImageNode segment = new ImageNode(regionRect.Location, regionRect.Size, outputBuffer);

        GroupNode fillEffects = new GroupNode();
        fillEffects.AddChild(segment);
        return fillEffects;
    }

    private byte[] CreateMask(GroupNode node)
    {
        // Any quality setting other than zero renders the mask at 96 dpi; zero uses 48 dpi, half
        // the mask resolution.
        if ((int)RenderingSettings.GetCurrent().GetEffectQuality() != 0)
        {
            return CreateMask(node, 96f);
        }
        else
        {
            return CreateMask(node, 48f);
        }
    }

    private byte[] CreateMask(GroupNode node, float dpi)
    {
        GroupNode inflatedNode = NodeInflater.Inflate(node, (float)Radius);
        // The scale turns Radius into pixels at the chosen dpi; for example, a Radius of 6 at 48
        // dpi gives scale 0.5 and a kernel sized for 3.
        double scale = dpi / 96f;
        int blurSize = (int)KernelHelper.GetKernelSize((int)(Radius * scale));
        // If scaling leaves a kernel of 2 or less, the mask is rendered at 96 dpi with the
        // unscaled Radius instead, so small radii are blurred at full resolution.
        if (blurSize <= 2 && !MathHelper2.AreEqual(dpi, 96d))
        {
            dpi = 96f;
            blurSize = (int)KernelHelper.GetKernelSize((int)Radius);
        }

        byte[] maskImage = RenderToImage(inflatedNode, dpi, ArgbColor.Transparent);
        byte[] result;
        using (RasterImage gdiPlusImage = new RasterImage(maskImage))
        {
            gdiPlusImage.ApplySettings(new ImageSettings(ArgbColor.Transparent, 0));
            BlurFilter alphaMaskEffect = new BlurFilter(gdiPlusImage);
            alphaMaskEffect.Apply(blurSize, false, true);
            result = alphaMaskEffect.ToBytes();
        }
        return result;
    }

    private static byte[] ApplyMask(byte[] imageData, byte[] maskData)
    {
        byte[] array;
        using (RasterImage gdiPlusImage = new RasterImage(imageData))
        {
            using (RasterImage gdiPlusImage3 = new RasterImage(gdiPlusImage.GetWidth(), gdiPlusImage.GetHeight()))
            {
                using (RasterImage gdiPlusImage2 = new RasterImage(maskData))
                {
                    // The smaller mask is stretched over a blank canvas the size of the soft
                    // image, so that pixel (i, j) lines up in both.
                    gdiPlusImage2.DrawTo(new Rectangle(0, 0,
                        gdiPlusImage2.GetWidth(),
                        gdiPlusImage2.GetHeight()), gdiPlusImage3,
                        new Rectangle(0, 0, gdiPlusImage3.GetWidth(),
                        gdiPlusImage3.GetHeight()));
                }

                for (int i = 0; i < gdiPlusImage.GetWidth(); i++)
                {
                    for (int j = 0; j < gdiPlusImage.GetHeight(); j++)
                    {
                        ArgbColor pixel = new ArgbColor(gdiPlusImage.GetPixel(i, j));
                        ArgbColor pixel2 = new ArgbColor(gdiPlusImage3.GetPixel(i, j));
                        // Color comes from the rendered image and alpha is the lower of the two;
                        // for example, image alpha 200 and mask alpha 80 give 80.
                        ArgbColor color = new ArgbColor(
                            Math.Min(pixel2.GetA(), pixel.GetA()), pixel
                        );
                        gdiPlusImage.SetPixel(i, j, color);
                    }
                }
            }

            using (MemoryStream memoryStream =
                new MemoryStream())
            {
                // The masked image is stored as PNG bytes.
                gdiPlusImage.Save(memoryStream,
                    FileFormat.Png);
                array = ImageData.FromStream(memoryStream);
            }
        }
        return array;
    }

    public override bool IsRasterEffect
    {
        get { return true; }
    }

    public override DmlShapeEffectType EffectType
    {
        get { return DmlShapeEffectType.SoftEdges; }
    }

    /// <summary>
    /// Used in pixels when the mask is built, scaled by dpi.
    /// </summary>
    internal double Radius
    {
        get { return radius; }
        set { radius = value; }
    }
}
