/*
 * Renders shapes as a soft-edged image. Render draws them at 200 dpi over black, builds a blurred
 * mask from a shrunk copy, and caps each pixel's alpha at the mask's alpha. The masked pixels are
 * saved as PNG and returned as a single EmbeddedImage placed at the shapes' measured bounds.
 * Resolution sets both how far the shapes are shrunk and the blur radius, so it needs a value
 * before Render runs.
 */
using System.Drawing;
using System;
internal partial class PsImageRenderer : ShapeEffectRenderer
{
    internal PsImageRenderer(EffectOptions options)
    : this(options, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits.Emu)
    {
    }
    internal PsImageRenderer(EffectOptions options, LanvoDex.General.Paper.Drawing.Rendering.Ps.PsUnits units)
    : base(options, units)
    {
    }
    public override AxisTickSet Render(AxisTickSet shapes)
    {
        byte[] imageData = RenderToImage(shapes, 200f, ArgbColor.Black);
        byte[] maskData = RenderMask(shapes);
        byte[] maskedData = ApplyAlphaMask(imageData, maskData);
        RectangleF bounds = GetMeasurer().GetBounds(shapes);
        EmbeddedImage image = new EmbeddedImage(bounds.Location, bounds.Size, maskedData);
        AxisTickSet result = new AxisTickSet();
        result.Add(image);
        return result;
    }
    /// <summary>
    /// Low quality renders the mask at 48 dpi instead of 96, which also halves the blur radius
    /// through RenderBlurred's dpi scale.
    /// </summary>
    private byte[] RenderMask(AxisTickSet shapes)
    {
        if (RuntimeInfo.GetCurrent().GetQuality() != RenderQuality.Low)
        {
            return RenderBlurred(shapes, 96f);
        }
        return RenderBlurred(shapes, 48f);
    }
    private byte[] RenderBlurred(AxisTickSet shapes, float dpi)
    {
        AxisTickSet shrunk = ImageResizer.Shrink(shapes, (float)Resolution);
        double scale = dpi / 96f;
        // The radius is Resolution scaled by dpi/96; for example, Resolution 10 at 48 dpi gives a
        // scale of 0.5 and passes 5 to RoundRadius.
        int radius = (int)PixelMath.RoundRadius((int)(Resolution * scale));
        // When the scaled radius drops to 2 or less at a reduced dpi, rendering falls back to 96
        // dpi and the radius is taken from the unscaled Resolution instead.
        if (radius <= 2 && !ColorMath.AreEqual(dpi, 96d))
        {
            dpi = 96f;
            radius = (int)PixelMath.RoundRadius((int)Resolution);
        }
        byte[] imageData = RenderToImage(shrunk, dpi, ArgbColor.Transparent);
        using (RasterImage image = new RasterImage(imageData))
        {
            ImageEncoderOptions encoderOptions = new ImageEncoderOptions(ArgbColor.Transparent, 0);
            image.SetEncoderOptions(encoderOptions);
            BitmapEncoder encoder = new BitmapEncoder(image);
            encoder.Encode(radius, false, true);
            return encoder.GetBytes();
        }
    }
    private static byte[] ApplyAlphaMask(byte[] imageData, byte[] maskData)
    {
        using (RasterImage image = new RasterImage(imageData))
        {
            // The mask is rendered at 48 or 96 dpi against the image's 200 dpi, so it is copied
            // into a canvas of the image's size to line up pixel coordinates.
            using (RasterImage mask = new RasterImage(image.GetWidth(), image.GetHeight()))
            {
                using (RasterImage source = new RasterImage(maskData))
                {
                    Rectangle sourceRect = new Rectangle(0, 0, source.GetWidth(), source.GetHeight());
                    Rectangle targetRect = new Rectangle(0, 0, mask.GetWidth(), mask.GetHeight());
                    source.CopyTo(sourceRect, mask, targetRect);
                }
                for (int x = 0; x < image.GetWidth(); x++)
                {
                    for (int y = 0; y < image.GetHeight(); y++)
                    {
                        ArgbColor pixel = new ArgbColor(image.GetPixel(x, y));
                        ArgbColor maskPixel = new ArgbColor(mask.GetPixel(x, y));
                        // The color comes from the image, and the alpha is the smaller of the two;
                        // for example, image alpha 255 with mask alpha 64 gives 64.
                        ArgbColor masked = new ArgbColor(Math.Min(maskPixel.GetAlpha(), pixel.GetAlpha()), pixel);
                        image.SetPixel(x, y, masked);
                    }
                }
            }
            using (System.IO.MemoryStream stream = new System.IO.MemoryStream())
            {
                image.Save(stream, LanvoDex.General.Paper.Base.FileFormat.Png);
                return ImageReader.ReadAllBytes(stream);
            }
        }
    }
    public override bool IsRasterRequired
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
    internal double Resolution
    {
        get
        {
            return resolution;
        }
        set
        {
            resolution = value;
        }
    }
}
