/*
 * Turns the program's brush descriptions into GDI+ brushes. CreateBrush picks one builder per
 * brush kind, and each builder copies colors, transforms, wrap modes and blend data onto a
 * System.Drawing brush. Texture brushes decode image bytes and pass an optional color remap table
 * and color matrix through ImageAttributes before the brush is built. RenderBrushToImage goes the
 * other way: it rasterises a path gradient into a PNG-backed texture description whose matrix maps
 * the image back over the gradient's area. The returned brushes are never disposed here.
 */
using System;
using System.Drawing;
using System.Drawing.Imaging;
using System.Drawing.Drawing2D;
using System.IO;

class BrushFactory
{
    private BrushFactory()
    {
    }

    public static Brush CreateBrush(BrushBase el)
    {
        // SimpleGradientSpec is tested before BrushType is read, so its brush type never selects
        // the builder.
        if (el is SimpleGradientSpec)
        {
            return CreateSimpleGradient((SimpleGradientSpec)el);
        }

        LanvoDex.General.Paper.Drawing.PsBrushType type = el.BrushType;
        // Each case casts to the class its kind expects, so a description whose class does not
        // match its kind fails with InvalidCastException. A kind with no case falls through to the
        // throw below.
        switch (type)
        {
            case LanvoDex.General.Paper.Drawing.PsBrushType.Solid:
                return CreateSolid((ColorFill)el);
            case LanvoDex.General.Paper.Drawing.PsBrushType.Hatch:
                return CreateHatch((HatchBrush2)el);
            case LanvoDex.General.Paper.Drawing.PsBrushType.Texture:
                return CreateTexture((TextureBrush2)el);
            case LanvoDex.General.Paper.Drawing.PsBrushType.LinearGradient:
                return CreateLinearGradient((ActionBase2)el);
            case LanvoDex.General.Paper.Drawing.PsBrushType.PathGradient:
                return CreatePathGradient((PathGradientSpec)el);
        }
        throw new System.InvalidOperationException(LanvoDex.Actions.PdfNamedAction.Decode("ૡʚ㙇腊೷", 7));
    }

    private static Brush CreatePathGradient(PathGradientSpec el)
    {
        // The builder visits the boundary element and collects its outline in Path, which then
        // shapes the gradient.
        GraphicsPathBuilder wrapContainer = new GraphicsPathBuilder();
        ((ContentElement)el.GetBoundary()).Accept(wrapContainer);

        GraphicsPath shape = wrapContainer.Path;
        try
        {
            PathGradientBrush brush = new PathGradientBrush(shape);
            brush.CenterPoint = el.GetCenterPoint();
            if (el.GetCenterColor() != null)
            {
                brush.CenterColor = el.GetCenterColor().ToColor();
            }
            // The description's matrix is multiplied into the brush's current transform rather
            // than replacing it.
            brush.MultiplyTransform
                (MatrixConverter.ToMatrix(el.GetBrush()));
            brush.WrapMode = el.GetWrap();
            if (el.GetStops() != null)
            {
                brush.InterpolationColors =
                    CreateColorBlend(el, true);
            }

            SetSurroundColors(el, brush);
            return brush;
        }
        finally
        {
            // The path is disposed whether construction succeeds or throws, after the brush has
            // been built from it.
            if (shape != null)
            {
                shape.Dispose();
            }
        }
    }

    private static void SetSurroundColors
        (PathGradientSpec el, PathGradientBrush brush)
    {
        // A null array leaves the brush's default surround colors; otherwise each entry is
        // converted in order.
        if (el.GetSurroundColors() == null)
        {
            return;
        }

        Color[] colorArray = new Color[el.GetSurroundColors().Length];
        for (Int32 i = 0; i < el.GetSurroundColors().Length; i++)
        {
            colorArray[i] = el.GetSurroundColors()[i].ToColor();
        }
        brush.SurroundColors = colorArray;
    }

    private static Brush CreateLinearGradient(ActionBase2 el)
    {
        LinearGradientBrush ret;

        PointF startPoint = el.GetStartPoint();
        // PointF.IsEmpty is true for (0,0), so a start or end at the origin also takes this
        // bounds-based form, with angle 0 and IsScalable as the angle-scaling flag.
        if (startPoint.IsEmpty || el.GetEndPoint().IsEmpty)
        {
            ret = new LinearGradientBrush
                (el.GetBounds(), el.GetStartColor().ToColor(), el.GetEndColor().ToColor(),
                0f, el.IsScalable());
        }
        else
        {
            ret = new LinearGradientBrush
                (startPoint, el.GetEndPoint(), el.GetStartColor().ToColor(), el.GetEndColor().ToColor());
        }

        ret.MultiplyTransform(MatrixConverter.ToMatrix(el.GetBrush()));
        ret.WrapMode = el.GetWrap();
        if (el.GetFactors() != null)
        {
            ret.Blend = CreateBlend(el);
        }
        // InterpolationColors is set after Blend, so in GDI+ the stops take over when both factors
        // and stops are present.
        if (el.GetStops() != null)
        {
            ret.InterpolationColors = CreateColorBlend(el, false);
        }

        return ret;
    }

    private static Brush CreateSimpleGradient(SimpleGradientSpec el)
    {
        // The colors are used as given, and no transform, wrap mode or blend is applied.
        LinearGradientBrush ret = new LinearGradientBrush
            (el.GetStartPoint(), el.GetEndPoint(), el.GetStartColor(), el.GetEndColor());

        return ret;
    }

    /// <summary>
    /// Builds parallel color and position arrays with one entry per stop; the positions are copied
    /// without sorting or range checks.
    /// </summary>
    private static ColorBlend CreateColorBlend(GradientSpec el, Boolean forZero)
    {
        Color[] colors = new Color[el.GetStops().Length];
        float[] postions = new float[el.GetStops().Length];
        for (int i = 0; i < el.GetStops().Length; i++)
        {
            colors[i] = el.GetStops()[i].GetColor().ToColor();
            postions[i] = el.GetStops()[i].GetPosition();
        }

        ColorBlend ret = new ColorBlend();
        ret.Colors = colors;
        ret.Positions = postions;
        return ret;
    }

    private static Blend CreateBlend(GradientSpec el)
    {
        Blend ret = new Blend();
        ret.Factors = el.GetFactors();
        ret.Positions = el.GetPositions();

        return ret;
    }

    private static Brush CreateTexture(TextureBrush2 el)
    {
        TextureBrush ret;
        // The remap table and color matrix go onto these attributes, which the TextureBrush
        // constructor applies to the image.
        ImageAttributes imageAttributes = new ImageAttributes();
        ApplyColorMap(el, imageAttributes);
        ApplyColorMatrix(el, imageAttributes);

        Image image = Image.FromStream(new MemoryStream(el.GetImageData()));

        RectangleF imageRect = ComputeRealImageRect(el, image);
        try
        {
            ret = new TextureBrush(image, imageRect, imageAttributes);
        }
        catch (Exception)
        {
            // Any failure of the direct constructor is retried once with a redrawn copy of the
            // image.
            ret = CreateTextureFromCopy(image, imageRect, imageAttributes);
        }

        // Unlike the gradient builders, this assigns the transform and so replaces any existing
        // one.
        ret.Transform = MatrixConverter.ToMatrix(el.GetBrush());
        ret.WrapMode = el.GetWrap();

        return ret;
    }

    private static TextureBrush CreateTextureFromCopy(Image img,
        RectangleF imgRect, ImageAttributes imageAttributes)
    {
        // Bitmap(int,int) creates a 32bpp ARGB bitmap. Copying the source resolution makes drawing
        // at the source's pixel size a one-to-one copy, so the texture rectangle still lines up.
        Bitmap tmp = new Bitmap(img.Width, img.Height);
        tmp.SetResolution(img.HorizontalResolution, img.VerticalResolution);
        using (Graphics g = Graphics.FromImage(tmp))
        { g.DrawImage(img, 0, 0, img.Width, img.Height); }

        return new TextureBrush(tmp, imgRect, imageAttributes);
    }

    private static void ApplyColorMap(TextureBrush2 el, ImageAttributes imageAttributes)
    {
        if (el.GetTiles() == null)
        {
            return;
        }

        // Tiles are read as old/new color pairs, and integer division drops a trailing unpaired
        // entry, so five entries give two mappings.
        ColorMap[] colorMap = new ColorMap[el.GetTiles().Length / 2];
        for (Int32 i = 0; i < colorMap.Length; i++)
        {
            ColorMap map = new ColorMap();
            map.OldColor = el.GetTiles()[i * 2].ToColor();
            map.NewColor = el.GetTiles()[i * 2 + 1].ToColor();
            colorMap[i] = map;
        }
        imageAttributes.SetRemapTable(colorMap);
    }

    private static void ApplyColorMatrix(TextureBrush2 el, ImageAttributes imageAttributes)
    {
        // float.MinValue means no color matrix is wanted.
        if (el.GetOffset() == float.MinValue)
        {
            return;
        }

        // A new ColorMatrix is the identity, so only the diagonal entries set below change the
        // colors.
        ColorMatrix matrix = new ColorMatrix();
        LanvoDex.General.Paper.Base.FileFormat format = ImageDecoder.DetectFormat(el.GetImageData());
        // Non-GIF images have only alpha scaled, while GIFs have red, green, blue and alpha all
        // scaled. An offset of 0.5 therefore halves opacity in the first case and also darkens the
        // colors in the second.
        if (format != LanvoDex.General.Paper.Base.FileFormat.Gif)
        {
            matrix[3, 3] = el.GetOffset();
        }
        else
        {
            for (Int32 i = 0; i < 4; i++)
            {
                matrix[i, i] = el.GetOffset();
            }
        }

        imageAttributes.SetColorMatrix(matrix, ColorMatrixFlag.Default,
            ColorAdjustType.Bitmap);
    }

    private static RectangleF ComputeRealImageRect(TextureBrush2 el, Image image)
    {
        // Empty bounds select the whole image as the texture area.
        if (el.GetBounds() != RectangleF.Empty)
        {
            return el.GetBounds();
        }
        return new RectangleF(0f, 0f,
            image.Width, image.Height);
    }

    private static Brush CreateHatch(HatchBrush2 brush)
    {
        return new HatchBrush(brush.GetHatchStyle(),
            brush.ForegroundBrush.ToColor(),
            brush.GetBackground().ToColor());
    }

    private static Brush CreateSolid(ColorFill brush)
    {
        return new SolidBrush(brush.GetColor().ToColor());
    }

    public static TextureBrush2 RenderBrushToImage(PathGradientSpec brush)
    {
        // The brush is released in the outer finally once its image has been captured.
        PathGradientBrush pgBrush = (PathGradientBrush)CreateBrush(brush);
        try
        {
            // The gradient's bounding rectangle is mapped onto a fixed 100×100 bitmap at 96 dpi,
            // so the gradient fills the image whatever its size. For example, a 200×50 rectangle
            // is scaled by 0.5 horizontally and 2 vertically.
            RectangleF ctmRect = pgBrush.Rectangle;

            Bitmap bitmap = new Bitmap(100, 100);
            try
            {
                bitmap.SetResolution(96f, 96f);
                RectangleF ctmRect100x100 = new RectangleF(0f, 0f, bitmap.Width, bitmap.Height);
                TransformMatrix3 matrix = TransformMatrix3.FromRectangles
                    (ctmRect, ctmRect100x100);

                Graphics g = Graphics.FromImage(bitmap);
                try
                {
                    g.PageUnit = GraphicsUnit.Pixel;
                    g.Transform = MatrixConverter.ToMatrix(matrix);
                    g.FillRectangle(pgBrush, ctmRect);
                }
                finally
                {
                    if (g != null)
                    {
                        g.Dispose();
                    }
                }

                Byte[] iconBytes;
                MemoryStream imageStream = new MemoryStream();
                try
                {
                    // The PNG bytes become the image data of the returned texture description.
                    bitmap.Save(imageStream, System.Drawing.Imaging.ImageFormat.Png);
                    iconBytes = StreamHelper.ReadAll(imageStream);
                }
                finally
                {
                    if (imageStream != null)
                    {
                        imageStream.Dispose();
                    }
                }

                TextureBrush2 ret = new TextureBrush2(iconBytes);
                // The inverse matrix becomes the texture's brush matrix, which CreateTexture uses
                // as the transform that stretches the 100×100 image back over the original
                // rectangle.
                ret.SetBrush(matrix.Invert());
                return ret;
            }
            finally
            {
                if (bitmap != null)
                {
                    bitmap.Dispose();
                }
            }
        }
        finally
        {
            if (pgBrush != null)
            {
                pgBrush.Dispose();
            }
        }
    }
}
