/*
 * Turns brush descriptors into System.Drawing brushes and can bake a path gradient into a
 * bitmap-backed texture descriptor. CreateBrush is the single entry point: it checks for
 * GradientBrush2 first, then dispatches on the descriptor's PsBrushType to one builder per brush
 * kind. The gradient builders share CreateColorBlend and CreateBlend, while the texture builder
 * runs a chain that prepares ImageAttributes (remap table, then opacity), decodes the image, picks
 * a source rectangle and falls back to a redrawn copy if GDI+ rejects the image.
 * RenderGradientTile goes back through CreateBrush, so it depends on the path-gradient branch
 * returning a PathGradientBrush.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

using LanvoDex.Actions;
using LanvoDex.General.Paper.Base;
using FileFormat = LanvoDex.General.Paper.Base.FileFormat;
using LanvoDex.General.Paper.Drawing;

internal class BrushFactory
{
    private BrushFactory()
    {
    }
    /// <summary>
    /// GradientBrush2 is tested before GetBrushType is read, so such an element never reaches the
    /// switch. Any type value the switch does not handle ends in an InvalidOperationException.
    /// </summary>
    public static Brush CreateBrush(BrushElement element)
    {
        if (element is GradientBrush2)
        {
            return CreateRectangularGradientBrush((GradientBrush2)element);
        }
        PsBrushType brushType = element.GetBrushType();
        switch (brushType)
        {
            case PsBrushType.Solid:
                return CreateSolidBrush((ChildInfo)element);
            case PsBrushType.Hatch:
                return CreateHatchBrush((HatchBrush2)element);
            case PsBrushType.Texture:
                return CreateTextureBrush((PsTextureBrush)element);
            case PsBrushType.LinearGradient:
                return CreateLinearGradientBrush((LinearGradientBrush2)element);
            case PsBrushType.PathGradient:
                return CreatePathGradientBrush((PathGradientBrush2)element);
        }
        throw new InvalidOperationException(PdfNamedAction.DecryptString("뢇塍滏뮑뾓뾕甗Ḙ瘛뮝귟룡뷣棥禧ᶩ쎫㒭⤯뺱嬳䦵뚷螹쮻掽⪿鵡⠯鉳蘵露튏偑緓㮕蓔錗윙핛敝➟䮡氣䊥㪧Ṩ썫苭⮯㪱꺳嬵⪷韹Άᏽ", 16));
    }
    /// <summary>
    /// Builds the brush from the descriptor's path, then applies the center point, the optional
    /// center color, the transform, the wrap mode, the optional interpolation stops and the
    /// surround colors. The GraphicsPath is disposed when the method returns.
    /// </summary>
    private static Brush CreatePathGradientBrush(PathGradientBrush2 descriptor)
    {
        PathBuilder3 pathBuilder = new PathBuilder3();
        descriptor.Path.Accept(pathBuilder);
        using (GraphicsPath graphicsPath = pathBuilder.Path)
        {
            PathGradientBrush brush = new PathGradientBrush(graphicsPath);
            brush.CenterPoint = descriptor.Center;
            // The center color is set only when the descriptor has one; otherwise the brush keeps
            // its own default.
            if (ArgbColor.AreNotEqual(descriptor.CenterColor, null))
            {
                brush.CenterColor = descriptor.CenterColor.ToColor();
            }
            brush.MultiplyTransform(TransformHelper.ToSystemMatrix(descriptor.GetTransform()));
            brush.WrapMode = descriptor.GetWrapMode();
            if (descriptor.Stops != null)
            {
                brush.InterpolationColors = CreateColorBlend(descriptor, true);
            }
            ApplySurroundColors(descriptor, brush);
            return brush;
        }
    }
    /// <summary>
    /// Copies the surround colors one for one, in order. A null array leaves the brush's surround
    /// colors unchanged.
    /// </summary>
    private static void ApplySurroundColors(PathGradientBrush2 descriptor, PathGradientBrush brush)
    {
        if (descriptor.SurroundColors == null)
        {
            return;
        }
        Color[] surroundColors = new Color[descriptor.SurroundColors.Length];
        for (int index = 0; index < descriptor.SurroundColors.Length; index++)
        {
            surroundColors[index] = descriptor.SurroundColors[index].ToColor();
        }
        brush.SurroundColors = surroundColors;
    }
    /// <summary>
    /// Two-point construction is used only when both StartPoint and EndPoint are non-empty.
    /// Otherwise the gradient spans Bounds at angle 0, and IsCentered is passed as the
    /// constructor's angle-scaling flag. Blend factors and interpolation stops are applied
    /// independently, each only when its array is non-null.
    /// </summary>
    private static Brush CreateLinearGradientBrush(LinearGradientBrush2 descriptor)
    {
        LinearGradientBrush linearGradientBrush;
        PointF startPoint = descriptor.StartPoint;
        if (!startPoint.IsEmpty && !descriptor.EndPoint.IsEmpty)
        {
            linearGradientBrush = new LinearGradientBrush(descriptor.StartPoint, descriptor.EndPoint, descriptor.EndColor.ToColor(), descriptor.StartColor.ToColor());
        }
        else
        {
            linearGradientBrush = new LinearGradientBrush(descriptor.Bounds, descriptor.EndColor.ToColor(), descriptor.StartColor.ToColor(), 0.0f, descriptor.IsCentered);
        }
        linearGradientBrush.MultiplyTransform(TransformHelper.ToSystemMatrix(descriptor.GetTransform()));
        linearGradientBrush.WrapMode = descriptor.GetWrapMode();
        if (descriptor.Offsets != null)
        {
            linearGradientBrush.Blend = CreateBlend(descriptor);
        }
        if (descriptor.Stops != null)
        {
            linearGradientBrush.InterpolationColors = CreateColorBlend(descriptor, false);
        }
        return linearGradientBrush;
    }
    /// <summary>
    /// Uses the descriptor's points and colors directly, with no transform, wrap mode or blend
    /// applied.
    /// </summary>
    private static Brush CreateRectangularGradientBrush(GradientBrush2 descriptor)
    {
        LinearGradientBrush linearGradientBrush = new LinearGradientBrush(descriptor.StartPoint, descriptor.EndPoint, descriptor.StartColor, descriptor.EndColor);
        return linearGradientBrush;
    }
    /// <summary>
    /// Each stop gives one color and one position at the same index; a descriptor with three stops
    /// yields three colors and three positions. The forPath flag does not change the result.
    /// </summary>
    private static ColorBlend CreateColorBlend(BrushBase brush, bool forPath)
    {
        Color[] colors = new Color[brush.Stops.Length];
        float[] positions = new float[brush.Stops.Length];
        for (int index = 0; index < brush.Stops.Length; index++)
        {
            colors[index] = brush.Stops[index].Unit.ToColor();
            positions[index] = brush.Stops[index].Amount;
        }
        ColorBlend colorBlend = new ColorBlend();
        colorBlend.Colors = colors;
        colorBlend.Positions = positions;
        return colorBlend;
    }
    /// <summary>
    /// The descriptor's Offsets become the blend factors and its Positions the matching positions.
    /// </summary>
    private static Blend CreateBlend(BrushBase brush)
    {
        Blend blend = new Blend();
        blend.Factors = brush.Offsets;
        blend.Positions = brush.Positions;
        return blend;
    }
    /// <summary>
    /// Attributes must be complete before the brush is built, since TextureBrush takes them at
    /// construction. If the constructor throws for any reason, the image is redrawn into a fresh
    /// bitmap and the brush is built from that copy with the same rectangle and attributes.
    /// </summary>
    private static Brush CreateTextureBrush(PsTextureBrush descriptor)
    {
        ImageAttributes imageAttributes = new ImageAttributes();
        ApplyRemapTable(descriptor, imageAttributes);
        ApplyOpacity(descriptor, imageAttributes);
        Image image = Image.FromStream(new MemoryStream(descriptor.GetImageData()));
        RectangleF rectangleF = GetSourceRectangle(descriptor, image);
        TextureBrush textureBrush;
        try
        {
            textureBrush = new TextureBrush(image, rectangleF, imageAttributes);
        }
        catch (Exception)
        {
            textureBrush = CreateTextureBrushFromCopy(image, rectangleF, imageAttributes);
        }
        textureBrush.Transform = TransformHelper.ToSystemMatrix(descriptor.GetTransform());
        textureBrush.WrapMode = descriptor.GetWrapMode();
        return textureBrush;
    }
    /// <summary>
    /// The copy has the source's pixel size and resolution, so the source rectangle still selects
    /// the same region.
    /// </summary>
    private static TextureBrush CreateTextureBrushFromCopy(Image image, RectangleF sourceRectangle, ImageAttributes imageAttributes)
    {
        Bitmap bitmap = new Bitmap(image.Width, image.Height);
        bitmap.SetResolution(image.HorizontalResolution, image.VerticalResolution);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            graphics.DrawImage(image, 0, 0, image.Width, image.Height);
        }
        return new TextureBrush(bitmap, sourceRectangle, imageAttributes);
    }
    /// <summary>
    /// Colors are read in pairs: even entries are old colors and the following odd entries their
    /// replacements. Integer division drops an unpaired last entry; five colors give two mappings.
    /// </summary>
    private static void ApplyRemapTable(PsTextureBrush descriptor, ImageAttributes imageAttributes)
    {
        if (descriptor.GetColors() == null)
        {
            return;
        }
        ColorMap[] array = new ColorMap[descriptor.GetColors().Length / 2];
        for (int index = 0; index < array.Length; index++)
        {
            ColorMap colorMap = new ColorMap();
            colorMap.OldColor = descriptor.GetColors()[index * 2].ToColor();
            colorMap.NewColor = descriptor.GetColors()[index * 2 + 1].ToColor();
            array[index] = colorMap;
        }
        imageAttributes.SetRemapTable(array);
    }
    /// <summary>
    /// A scale of float.MinValue means no opacity adjustment. For non-GIF images only the alpha
    /// diagonal is scaled. For GIF data all four diagonal entries (red, green, blue, alpha) are
    /// scaled, so 0.5 halves both the color channels and the alpha.
    /// </summary>
    private static void ApplyOpacity(PsTextureBrush descriptor, ImageAttributes imageAttributes)
    {
        if (descriptor.GetScale() == float.MinValue)
        {
            return;
        }
        ColorMatrix colorMatrix = new ColorMatrix();
        FileFormat fileFormat = ImageFormatHelper.DetectFormat(descriptor.GetImageData());
        if (fileFormat != FileFormat.Gif)
        {
            colorMatrix[3, 3] = descriptor.GetScale();
        }
        else
        {
            for (int index = 0; index < 4; index++)
            {
                colorMatrix[index, index] = descriptor.GetScale();
            }
        }
        imageAttributes.SetColorMatrix(colorMatrix, ColorMatrixFlag.Default, ColorAdjustType.Bitmap);
    }
    /// <summary>
    /// A non-empty rectangle from CreateDefault is used as given; an empty one selects the whole
    /// image, for example 0,0,64,32 for a 64×32 image.
    /// </summary>
    private static RectangleF GetSourceRectangle(PsTextureBrush descriptor, Image image)
    {
        if (!(descriptor.CreateDefault() == RectangleF.Empty))
        {
            return descriptor.CreateDefault();
        }
        return new RectangleF(0f, 0f, (float)image.Width, (float)image.Height);
    }
    private static Brush CreateHatchBrush(HatchBrush2 descriptor)
    {
        // BackBrush is passed as the HatchBrush foreground argument and ForeBrush as its
        // background argument.
        return new HatchBrush(descriptor.Style(), descriptor.BackBrush().ToColor(), descriptor.ForeBrush().ToColor());
    }
    private static Brush CreateSolidBrush(ChildInfo descriptor)
    {
        return new SolidBrush(descriptor.GetColor().ToColor());
    }
    /// <summary>
    /// Fills the gradient's bounding rectangle into a 100×100 bitmap at 96 dpi, mapping that
    /// rectangle onto the bitmap's pixels. The result is PNG bytes wrapped in a texture descriptor
    /// whose transform is the inverse mapping, so the tile lands back on the original rectangle.
    /// The cast holds only when CreateBrush returns a PathGradientBrush for this descriptor.
    /// </summary>
    public static PsTextureBrush RenderGradientTile(PathGradientBrush2 descriptor)
    {
        using (PathGradientBrush pathGradientBrush = (PathGradientBrush)CreateBrush(descriptor))
        {
            RectangleF rectangle = pathGradientBrush.Rectangle;
            using (Bitmap bitmap = new Bitmap(100, 100))
            {
                bitmap.SetResolution(96f, 96f);
                TransformMatrix transform = TransformMatrix.CreateMapping(rectangle, new RectangleF(0f, 0f, (float)bitmap.Width, (float)bitmap.Height));
                using (Graphics graphics = Graphics.FromImage(bitmap))
                {
                    graphics.PageUnit = GraphicsUnit.Pixel;
                    graphics.Transform = TransformHelper.ToSystemMatrix(transform);
                    graphics.FillRectangle(pathGradientBrush, rectangle);
                }
                byte[] imageBytes;
                using (MemoryStream memoryStream = new MemoryStream())
                {
                    bitmap.Save(memoryStream, ImageFormat.Png);
                    imageBytes = GeneralUtils.ReadStreamToBytes(memoryStream);
                }
                PsTextureBrush textureBrush = new PsTextureBrush(imageBytes);
                textureBrush.SetTransform(transform.Inverse());
                return textureBrush;
            }
        }
    }
}
