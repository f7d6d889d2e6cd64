/*
 * Converts a library brush description into a System.Drawing brush. Create sends gradient brushes
 * to the point-based builder first, then dispatches on the reported brush type to a builder for
 * each kind, which copies colors, transform, wrap mode and blend data into the GDI+ object.
 * Texture brushes get color remapping and alpha or full color scaling through ImageAttributes, and
 * are rebuilt from a redrawn bitmap when the direct constructor throws. RasterizePathGradient
 * works in the other direction: it paints a path gradient into a 100x100 PNG and wraps those bytes
 * in a texture brush that carries the inverse of the drawing transform.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;

/// <summary>
/// Find the corresponding GDI+ brush from 
/// an existing PsBrush instance.
/// </summary>
internal class PdfBrush
{
    PdfBrush()
    { 
    }

    /// <summary>
    /// Find the corresponding GDI+ brush from 
    /// an existing PsBrush instance.
    /// </summary>
    /// <param name="psBrush">An existing PsBrush.</param>
    /// <returns>The corresponding GDI+ brush.</returns>
    public static Brush Create(PsBrush psBrush)
    {
        // PsGradientBrush is tested before the switch, so it always takes the start/end point
        // overload, whatever type it reports.
        if (psBrush is PsGradientBrush)
            return PdfLinearGradientBrush((PsGradientBrush)psBrush);

        LanvoDex.General.Paper.Drawing.PsBrushType psType = psBrush.GetBrushType();
        // Each case casts to the class that matches the reported type, so a brush whose type and
        // class disagree throws InvalidCastException.
        switch (psType)
        {
            case LanvoDex.General.Paper.Drawing.PsBrushType.Solid:
                return PdfSolidBrush((SolidBrush2)psBrush);
            case LanvoDex.General.Paper.Drawing.PsBrushType.Hatch:
                return PdfHatchBrush((PsHatchBrush)psBrush);
            case LanvoDex.General.Paper.Drawing.PsBrushType.Texture:
                return PdfTextureBrush((PsTextureBrush)psBrush);
            case LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient:
                return PdfLinearGradientBrush((GradientBrush)psBrush);
            case LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient:
                return PdfPathGradientBrush((PathGradientBrush2)psBrush);
            // Any other brush type throws InvalidOperationException.
            default:
                throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.DecryptString("", 8));
        }
    }

    /// <summary>
    /// Visits the brush's path node with a PathBuilder to get the outline. It then sets the center
    /// point, the center color only when one is given, the transform, the wrap mode and
    /// interpolation colors when stops exist, and finally the surround colors.
    /// </summary>
    static Brush PdfPathGradientBrush(PathGradientBrush2 pgb)
    {
        PathBuilder pathBuilder = new PathBuilder();
        ((ContentNode)pgb.Path).Accept(pathBuilder);

        using (GraphicsPath outer = pathBuilder.Path())
        {
            PathGradientBrush psBrush = new PathGradientBrush(outer);
            psBrush.CenterPoint = pgb.Center;

            // PathGradient CenterColor
            if (pgb.CenterColor != null)
            {
                psBrush.CenterColor = pgb.CenterColor.ToColor();
            }

            // PathGradient transformation matrix
            psBrush.MultiplyTransform(MatrixConverter.ToMatrix(pgb.GetTransform()));

            // Wrap
            psBrush.WrapMode = pgb.GetWrapMode();

            if (pgb.Stops() != null)
                psBrush.InterpolationColors = PdfColorBlend(pgb, true);

            SetSurroundColors(pgb, psBrush);
            return psBrush;
        }
    }

    /// <summary>
    /// Converts surround colors one for one, in order; when the array is null the brush's surround
    /// colors are left untouched.
    /// </summary>
    static void SetSurroundColors(PathGradientBrush2 pgb, PathGradientBrush psBrush)
    {
        Color[] sc = null;
        if (pgb.SurroundColors != null)
        {
            sc = new Color[pgb.SurroundColors.Length];
            for (int i = 0; i < pgb.SurroundColors.Length; i++)
            {
                sc[i] = pgb.SurroundColors[i].ToColor();
            }
            psBrush.SurroundColors = sc;
        }
    }

    /// <summary>
    /// Builds a horizontal (angle 0) gradient over Bounds(), from the CreateDefault color to the
    /// StartColor color, with Enabled() as the angle-scaling flag. Blend is applied only when
    /// positions exist and InterpolationColors only when stops exist.
    /// </summary>
    static Brush PdfLinearGradientBrush(GradientBrush lgb)
    {
        LinearGradientBrush psBrush =
               new LinearGradientBrush(lgb.Bounds(),
                                     lgb.CreateDefault().ToColor(),
                                     lgb.StartColor().ToColor(),
                                     0f,
                                     lgb.Enabled());

        // Transformation matrix
        psBrush.MultiplyTransform(MatrixConverter.ToMatrix(lgb.GetTransform()));

        // Wrap
        psBrush.WrapMode = lgb.GetWrapMode();

        if (lgb.Positions() != null)
            psBrush.Blend = PdfBlend(lgb);

        if (lgb.Stops() != null)
            psBrush.InterpolationColors = PdfColorBlend(lgb, false);

        return psBrush;
    }

    /// <summary>
    /// Uses only the two points and two colors; no transform, wrap mode or blend is copied for this
    /// kind.
    /// </summary>
    static Brush PdfLinearGradientBrush(PsGradientBrush lgb)
    {
        LinearGradientBrush psBrush =
               new LinearGradientBrush(lgb.StartPoint(),
                                     lgb.EndPoint(),
                                     lgb.StartColor(),
                                     lgb.EndColor());
        return psBrush;
    }

    /// <summary>
    /// Fills parallel arrays index for index, e.g. stops (red at 0, blue at 1) give Colors [red,
    /// blue] and Positions [0, 1].
    /// </summary>
    static ColorBlend PdfColorBlend(PsGradient gradient, bool isPathGradient)
    {
        Color[] colors = new Color[gradient.Stops().Length];
        float[] positions = new float[gradient.Stops().Length];
        for (int i = 0; i < gradient.Stops().Length; i++)
        {
            colors[i] = gradient.Stops()[i].GetColor().ToColor();
            positions[i] = gradient.Stops()[i].GetPosition();
        }

        ColorBlend colorBlend = new ColorBlend();
        colorBlend.Colors = colors;
        colorBlend.Positions = positions;
        return colorBlend;
    }

    /// <summary>
    /// The gradient's Positions() become the blend factors and its Offsets() become the blend
    /// positions.
    /// </summary>
    static Blend PdfBlend(PsGradient gradient)
    {
        Blend blend = new Blend();
        blend.Factors = gradient.Positions();
        blend.Positions = gradient.Offsets();
        return blend;
    }

    /// <summary>
    /// Decodes the brush's image bytes, prepares remap and scaling attributes, picks the
    /// destination rectangle, and sets transform and wrap mode only after the brush exists.
    /// </summary>
    static Brush PdfTextureBrush(PsTextureBrush tb)
    {
        ImageAttributes ia = new ImageAttributes();
        SetColorMap(tb, ia);
        SetWrapMode(tb, ia);

        Image img = Image.FromStream(new System.IO.MemoryStream(tb.GetImageData()));
        RectangleF destRect = DestinationRectangle(tb, img);
        TextureBrush psBrush;
        try
        {
            psBrush = new TextureBrush(img, destRect, ia);
        }
        catch (Exception)
        {
            // Any constructor failure retries once with a redrawn copy of the image; an exception
            // from the retry propagates.
            psBrush = textureBrushFromImage(img, destRect, ia);
        }

        // Transformation matrix and Brush Wrap mode
        psBrush.Transform = MatrixConverter.ToMatrix(tb.GetTransform());
        psBrush.WrapMode = tb.GetWrapMode();
        return psBrush;
    }

    /// <summary>
    /// The copy keeps the source's pixel size and resolution, so drawing at img.Width by img.Height
    /// fills it without rescaling; the Graphics is disposed before the bitmap is used.
    /// </summary>
    static TextureBrush textureBrushFromImage(Image img, RectangleF destRect, ImageAttributes ia)
    {
        Bitmap bitmap = new Bitmap(img.Width, img.Height);
        bitmap.SetResolution(img.HorizontalResolution, img.VerticalResolution);

        using (Graphics imgGT = Graphics.FromImage(bitmap))
            imgGT.DrawImage(img, 0, 0, img.Width, img.Height);
        return new TextureBrush(bitmap, destRect, ia);
    }

    /// <summary>
    /// Reads the colors as consecutive old/new pairs: [a, b, c, d] maps a to b and c to d. An odd
    /// trailing entry is dropped by the integer division, and a null array sets no remap table.
    /// </summary>
    static void SetColorMap(PsTextureBrush tb, ImageAttributes ia)
    {
        ColorMap[] cm;
        if (tb.GetColors() != null)
        {
            cm = new ColorMap[tb.GetColors().Length / 2];
            for (int i = 0; i < cm.Length; i++)
            {
                ColorMap map = new ColorMap();
                map.OldColor = tb.GetColors()[i * 2].ToColor();
                map.NewColor = tb.GetColors()[i * 2 + 1].ToColor();
                cm[i] = map;
            }
            ia.SetRemapTable(cm);
        }
    }

    /// <summary>
    /// Despite its name, this sets a color matrix, not a wrap mode; float.MinValue means no scaling
    /// and leaves the attributes without one.
    /// </summary>
    static void SetWrapMode(PsTextureBrush tb, ImageAttributes ia)
    {
        ColorMatrix cm;
        #region Color Manipulation

        if (tb.GetScale() != float.MinValue)
        {

            cm = new ColorMatrix();

            LanvoDex.General.Paper.Base.FileFormat fileFormat = PdfImageHelper.DetectFormat(tb.GetImageData());
            // ColorMatrix starts as identity. For non-GIF images only the alpha entry is scaled,
            // while for GIF all four diagonal entries are, so a scale of 0.5 halves red, green,
            // blue and alpha together.
            if (fileFormat != LanvoDex.General.Paper.Base.FileFormat.Gif)
                cm[3, 3] = tb.GetScale();
            else
                for (int i = 0; i < 4; i++)
                    cm[i, i] = tb.GetScale();

            ia.SetColorMatrix(cm,
               ColorMatrixFlag.Default,
               ColorAdjustType.Bitmap
               );
        }

        #endregion
    }

    /// <summary>
    /// Uses the brush's own rectangle when it is not empty, otherwise the whole image, e.g. a 64x32
    /// image gives (0, 0, 64, 32).
    /// </summary>
    static RectangleF DestinationRectangle(PsTextureBrush tb, Image img)
    {
        if (tb.CreateDefault() != RectangleF.Empty)
            return tb.CreateDefault();
        return new RectangleF(0F, 0F, img.Width, img.Height);
    }

    /// <summary>
    /// The hatch style comes from CreateDefault, and the foreground and background brushes supply
    /// the two colors.
    /// </summary>
    static Brush PdfHatchBrush(PsHatchBrush hb)
    {
        return new HatchBrush(hb.CreateDefault(), hb.GetForegroundBrush().ToColor(), hb.GetBackgroundBrush().ToColor());
    }

    static Brush PdfSolidBrush(SolidBrush2 sb)
    {
        return new SolidBrush(sb.CreateDefault().ToColor());
    }

    /// <summary>
    /// Find the corresponding PsTextureBrush from an existing path gradient brush.
    /// </summary>
    /// <param name="pgb">The path gradient brush to rasterize.</param>
    /// <returns>A texture brush holding the rendered gradient.</returns>
    public static PsTextureBrush RasterizePathGradient(PathGradientBrush2 pgb)
    {
        // The cast assumes Create returns a GDI+ PathGradientBrush for this input; any other
        // result throws InvalidCastException.
        using (PathGradientBrush drawingPGB = (PathGradientBrush)Create(pgb))
        {
            RectangleF brushRect = drawingPGB.Rectangle;

            // The raster is always 100x100 pixels at 96 dpi, whatever the size of the gradient's
            // bounds.
            using (Bitmap bitmap = new Bitmap(100, 100))
            {
                bitmap.SetResolution(96F, 96F);

                // This transform is built from the brush rectangle and the bitmap rectangle; the
                // fill is drawn through it, and its inverse is stored on the result.
                TransformMatrix transform = TransformMatrix.FromRectangles(
                   brushRect,
                   new RectangleF(0F, 0F, bitmap.Width, bitmap.Height));

                using (Graphics gr = Graphics.FromImage(bitmap))
                {
                    gr.PageUnit = GraphicsUnit.Pixel;
                    gr.Transform = MatrixConverter.ToMatrix(transform);
                    gr.FillRectangle(drawingPGB, brushRect);
                }

                byte[] bytes;
                using (MemoryStream ms = new MemoryStream())
                {
                    bitmap.Save(ms, ImageFormat.Png);
                    bytes = StreamUtil.ReadAllStreamBytes(ms);
                }

                PsTextureBrush pb = new PsTextureBrush(bytes);
                // The inverse lets the fixed 100x100 image stand for the gradient's original
                // bounds wherever the texture brush is used.
                pb.SetTransform(transform.Inverse());
                return pb;
            }
        }
    }
}
