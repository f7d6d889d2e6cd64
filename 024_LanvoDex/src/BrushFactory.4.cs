/*
 * Turns brush descriptions into GDI+ brushes and can rasterize a path gradient into an image spec.
 * CreateBrush is the single entry point. It checks first for a curve path by type, then switches
 * on the spec's rcq() kind to one private builder per brush type. The gradient and texture
 * builders set a transform from rcu() and a wrap mode from rcw(), and fill in optional blend,
 * color-remap and opacity data only when the spec carries it. RenderToImage calls back into
 * CreateBrush and draws the result into a PNG.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using LanvoDex.General.Paper.Base;
using LanvoDex.General.Paper.Drawing;

internal class BrushFactory {
    private BrushFactory()
    {
    }
    public static Brush CreateBrush(BrushSpec brushSpec)
    {
        // A curve path is matched by its runtime type before rcq() is consulted, so it never
        // reaches the switch. Each case casts the spec to the class its kind implies, so a
        // mismatched kind and class fails with an invalid cast, and an unlisted kind throws.
        if (brushSpec is PdfCurvePath)
        {
            return CreateCurveBrush((PdfCurvePath)brushSpec);
        }
        PsBrushType psBrushType = brushSpec.rcq();
        switch (psBrushType)
        {
        case PsBrushType.Solid:
            return CreateSolidBrush((PdfPathState)brushSpec);
        case PsBrushType.Hatch:
            return CreateHatchBrush((HatchSpec)brushSpec);
        case PsBrushType.Texture:
            return CreateTextureBrush((ImageSpec)brushSpec);
        case PsBrushType.LinearGradient:
            return CreateLinearGradientBrush((LinearGradientSpec)brushSpec);
        case PsBrushType.PathGradient:
            return CreatePathGradientBrush((PathGradientFill)brushSpec);
        }
        throw new InvalidOperationException("");
    }
    private static Brush CreatePathGradientBrush(PathGradientFill fill)
    {
        Brush brush;
        PathBuilder builder = new PathBuilder();
        // The fill's path writes itself into the builder, and asin() then yields the GraphicsPath
        // that gives the gradient its outline.
        fill.Path().__n454f63ac30c8322997ef025e(builder);
        using (GraphicsPath graphicsPath = builder.asin())
        {
            PathGradientBrush pathGradientBrush = new PathGradientBrush(graphicsPath);
            pathGradientBrush.CenterPoint = fill.CenterPoint();
            // The center color is assigned only when this check passes. Otherwise the brush keeps
            // its default center color.
            if (ColorSample.aaod(fill.CenterColor(), (ColorSample)null))
            {
                pathGradientBrush.CenterColor = fill.CenterColor().aaoe();
            }
            // The spec's matrix is multiplied onto the brush's own transform rather than replacing
            // it.
            pathGradientBrush.MultiplyTransform(TransformConverter.way(fill.rcu()));
            pathGradientBrush.WrapMode = fill.rcw();
            if (fill.wbe() != null)
            {
                pathGradientBrush.InterpolationColors = CreateColorBlend(fill, true);
            }
            ApplySurroundColors(fill, pathGradientBrush);
            brush = pathGradientBrush;
        }
        return brush;
    }
    /// <summary>
    /// Surround colors come from the spec in order, each converted with aaoe(). When the spec has
    /// none, the brush keeps its default surround color.
    /// </summary>
    private static void ApplySurroundColors(PathGradientFill fill, PathGradientBrush brush)
    {
        if (fill.SurroundColors() == null)
        {
            return;
        }
        Color[] colors = new Color[fill.SurroundColors().Length];
        for (int index = 0; index < fill.SurroundColors().Length; index++)
        {
            colors[index] = fill.SurroundColors()[index].aaoe();
        }
        brush.SurroundColors = colors;
    }
    private static Brush CreateLinearGradientBrush(LinearGradientSpec spec)
    {
        LinearGradientBrush linearGradientBrush;
        // Two non-empty points give a gradient along that line. Otherwise it runs across the
        // acyz() rectangle at angle 0, and aczf() is passed as the constructor's angle-scaling
        // flag.
        if (!spec.aczd().IsEmpty && !spec.acze().IsEmpty)
        {
            linearGradientBrush = new LinearGradientBrush(spec.aczd(), spec.acze(), spec.aczb().aaoe(), spec.aczc().aaoe());
        }
        else
        {
            linearGradientBrush = new LinearGradientBrush(spec.acyz(), spec.aczb().aaoe(), spec.aczc().aaoe(), 0f, spec.aczf());
        }
        linearGradientBrush.MultiplyTransform(TransformConverter.way(spec.rcu()));
        linearGradientBrush.WrapMode = spec.rcw();
        if (spec.wbi() != null)
        {
            linearGradientBrush.Blend = CreateBlend(spec);
        }
        // When both are present, the interpolation colors are assigned after Blend, and GDI+ keeps
        // only the last of the two that was set.
        if (spec.wbe() != null)
        {
            linearGradientBrush.InterpolationColors = CreateColorBlend(spec, false);
        }
        return linearGradientBrush;
    }
    private static Brush CreateCurveBrush(PdfCurvePath curvePath)
    {
        // Curve brushes are built from two points and two colors only, with no transform, wrap
        // mode or blend applied.
        LinearGradientBrush result = new LinearGradientBrush(curvePath.aoic(), curvePath.aoib(), curvePath.aoia(), curvePath.aohz());
        return result;
    }
    /// <summary>
    /// Each stop gives one color (rdh) and one position (rdi) at the same index, so both arrays
    /// always have equal length.
    /// </summary>
    private static ColorBlend CreateColorBlend(BlendSpec spec, bool isPathGradient)
    {
        Color[] colors = new Color[spec.wbe().Length];
        float[] positions = new float[spec.wbe().Length];
        for (int index = 0; index < spec.wbe().Length; index++)
        {
            colors[index] = spec.wbe()[index].rdh().aaoe();
            positions[index] = spec.wbe()[index].rdi();
        }
        ColorBlend colorBlend = new ColorBlend();
        colorBlend.Colors = colors;
        colorBlend.Positions = positions;
        return colorBlend;
    }
    private static Blend CreateBlend(BlendSpec spec)
    {
        Blend result = new Blend();
        result.Factors = spec.wbi();
        result.Positions = spec.wbg();
        return result;
    }
    private static Brush CreateTextureBrush(ImageSpec spec)
    {
        // The remap and opacity adjustments go into one ImageAttributes before the brush is built,
        // and the brush is created with them.
        ImageAttributes imageAttributes = new ImageAttributes();
        ApplyColorRemap(spec, imageAttributes);
        ApplyOpacity(spec, imageAttributes);
        Stream stream = new MemoryStream(spec.rdb());
        Image image = Image.FromStream(stream);
        RectangleF sourceRectangle = GetSourceRectangle(spec, image);
        TextureBrush textureBrush;
        try
        {
            textureBrush = new TextureBrush(image, sourceRectangle, imageAttributes);
        }
        catch (Exception)
        {
            // If GDI+ rejects the decoded image for any reason, the image is redrawn into a fresh
            // bitmap and the brush is built from that copy with the same rectangle and attributes.
            textureBrush = CreateTextureBrushFromCopy(image, sourceRectangle, imageAttributes);
        }
        // Unlike the gradient builders, this assigns the transform outright instead of multiplying
        // it.
        textureBrush.Transform = TransformConverter.way(spec.rcu());
        textureBrush.WrapMode = spec.rcw();
        return textureBrush;
    }
    private static TextureBrush CreateTextureBrushFromCopy(Image image, RectangleF sourceRectangle, ImageAttributes imageAttributes)
    {
        // The copy keeps the source's pixel size and resolution, so the source rectangle still
        // addresses the same pixels.
        Bitmap bitmap = new Bitmap(image.Width, image.Height);
        bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.DrawImage(image, 0, 0, image.Width, image.Height);
        }
        TextureBrush result = new TextureBrush(bitmap, sourceRectangle, imageAttributes);
        return result;
    }
    private static void ApplyColorRemap(ImageSpec spec, ImageAttributes imageAttributes)
    {
        if (spec.rde() == null)
        {
            return;
        }
        // rde() is a flat list of old/new color pairs. Integer division drops an odd last entry,
        // so five entries give two maps built from indices 0 to 3.
        ColorMap[] colorMaps = new ColorMap[spec.rde().Length / 2];
        for (int index = 0; index < colorMaps.Length; index++)
        {
            ColorMap colorMap = new ColorMap();
            colorMap.OldColor = spec.rde()[index * 2].aaoe();
            colorMap.NewColor = spec.rde()[index * 2 + 1].aaoe();
            colorMaps[index] = colorMap;
        }
        imageAttributes.SetRemapTable(colorMaps);
    }
    private static void ApplyOpacity(ImageSpec spec, ImageAttributes imageAttributes)
    {
        // float.MinValue marks "no opacity", and in that case no color matrix is set.
        if (spec.rdd() == float.MinValue)
        {
            return;
        }
        ColorMatrix colorMatrix = new ColorMatrix();
        FileFormat fileFormat = BitmapFactory.iqi(spec.rdb());
        // The matrix starts as identity. For non-GIF data only the alpha factor is scaled: at 0.5,
        // alpha 255 becomes 127.5. For GIF data all four diagonal entries are scaled, so R, G and
        // B are halved along with alpha.
        if (fileFormat != FileFormat.Gif)
        {
            colorMatrix[3, 3] = spec.rdd();
        }
        else
        {
            for (int index = 0; index < 4; index++)
            {
                colorMatrix[index, index] = spec.rdd();
            }
        }
        imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
    }
    private static RectangleF GetSourceRectangle(ImageSpec spec, Image image)
    {
        // An empty rectangle means the whole image, so a 64x32 image gives (0, 0, 64, 32).
        if (spec.rdc() != RectangleF.Empty)
        {
            return spec.rdc();
        }
        return new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
    }
    private static Brush CreateHatchBrush(HatchSpec spec)
    {
        HatchBrush result = new HatchBrush(spec.agxr(), spec.agxs().aaoe(), spec.agxt().aaoe());
        return result;
    }
    private static Brush CreateSolidBrush(PdfPathState state)
    {
        SolidBrush result = new SolidBrush(state.aahu().aaoe());
        return result;
    }
    public static ImageSpec RenderToImage(PathGradientFill fill)
    {
        ImageSpec result;
        // The cast relies on CreateBrush sending this fill to the path-gradient builder.
        using (PathGradientBrush pathGradientBrush = (PathGradientBrush)CreateBrush(fill))
        {
            RectangleF rectangle = pathGradientBrush.Rectangle;
            using (Bitmap bitmap = new Bitmap(100, 100))
            {
                bitmap.SetResolution(96f, 96f);
                // This matrix maps the brush's bounding rectangle onto the 100x100 pixel area, and
                // the Pixel page unit keeps the transform in pixels. The same matrix, through
                // akny(), is stored on the resulting spec.
                Matrix2 matrix = Matrix2.aknx(rectangle, new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height));
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.PageUnit = GraphicsUnit.Pixel;
                    graphics.Transform = TransformConverter.way(matrix);
                    graphics.FillRectangle(pathGradientBrush, rectangle);
                }
                byte[] data;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, ImageFormat.Png);
                    data = PointTransform.aavt(memoryStream);
                }
                ImageSpec imageSpec = new ImageSpec(data);
                imageSpec.rcv(matrix.akny());
                result = imageSpec;
            }
        }
        return result;
    }
}
