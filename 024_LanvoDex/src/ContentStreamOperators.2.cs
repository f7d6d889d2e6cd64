/*
 * Handles single content-stream operators: it parses numeric or name operands and passes them to
 * the object returned by hcp(), turns color operands into RGB values and GDI+ colors, and builds
 * pattern brushes. Color operators go through ParseColorOperands, which reads the current stroking
 * or non-stroking color space, converts the components to RGB and hands them to
 * ApplyColorComponents; pattern names are sent to CreatePatternBrush. CreatePatternBrush covers
 * image-backed patterns, shading patterns (type 2) and tiling patterns (type 1); RenderPatternTile
 * draws the tiling ones into a bitmap wrapped as a tiled TextureBrush. Built brushes are kept in
 * the shared brush field and also passed on through hcp().
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Threading;
using LanvoDex.Actions;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.Graphics;

internal partial class ContentStreamOperators : ContentOperatorBase, IDisposable
{
    /// <summary>
    /// Int32.Parse throws on a non-integer or out-of-range operand, and nothing here catches it;
    /// operands must hold at least one entry.
    /// </summary>
    private void SetIntegerValue(String[] operands)
    {
        Int32 value = Int32.Parse(operands[0]);
        hcp().almk(value);
    }

    /// <summary>
    /// float.Parse uses the thread's current culture, so the decimal separator follows that culture
    /// here, unlike the invariant block in ParseColorOperands.
    /// </summary>
    private void SetFloatValueX(String[] operands)
    {
        float value = float.Parse(operands[0]);
        hcp().almx(value);
    }

    private void SetFloatValueR(String[] operands)
    {
        float value = float.Parse(operands[0]);
        hcp().almr(value);
    }

    private void SetNameValue(String[] operands)
    {
        hcp().almk(operands[0]);
    }

    /// <summary>
    /// Strips a fixed substring from the name, then resolves it against the page resources, this
    /// object's Resources and fallbackResources. Any exception is swallowed, so callers get null
    /// for an unknown or broken color space and must allow for it.
    /// </summary>
    private PDFColorSpace ResolveColorSpace(String[] operands)
    {
        String value = operands[0];
        value = value.Replace(PdfNamedAction.b("\u007f\u007b\u007b\u00aa\u0082\u007b\u007b\u008a\u007f\u0084\u007f\u007b\u0086\u007a\u007b\u00aa\u0085/\u007d\u0082\u0081\u0081", 13), String.Empty);

        PDFColorSpace colorSpace = null;
        try
        {
            colorSpace = PDFColorSpace.avga(new PdfName(value),
                Context.Page().GetResources(), Resources, fallbackResources);
        }
        catch (Exception)
        {
        }

        return colorSpace;
    }

    /// <summary>
    /// Components arrive in reverse order, with index 2 as red and index 0 as blue, matching how
    /// ParseColorOperands fills rgb. Each is scaled from 0..1 and truncated to a byte, for example
    /// 0.5 gives 127.5, which becomes 127. A stroking color takes its alpha from a value reached
    /// through hcp(), and an opaque copy also goes to hcg. A non-stroking color is always opaque.
    /// </summary>
    private void ApplyColorComponents(bool stroking, float[] components)
    {
        float red = components[2] * 255;
        float green = components[1] * 255;
        float blue = components[0] * 255;

        if (stroking)
        {
            hcp().almp(Color.FromArgb(
                (int)hcp().alml().__n1a6562590ef19d1045d06c40().__n785f3ec7eb32f30b90cd0fcf(),
                (byte)red, (byte)green, (byte)blue));

            hcg(Color.FromArgb(255, (byte)red, (byte)green, (byte)blue));
        }
        else
        {
            hcp().almk(Color.FromArgb(255, (byte)red, (byte)green, (byte)blue));
        }
    }

    private void ParseColorOperands(String[] operands, bool stroking)
    {
        bool colorHandled = false;

        float[] rgb = new float[3];

        // The stroking flag picks which of the two current color spaces supplies the conversion.
        PDFColorSpace cs = stroking ? hcp().almo() : hcp().almk();

        String value = null;

        // In an RGB space, an operand count other than 3 or 4 is treated as a possible pattern
        // name: the operands are joined and their first character compared with a fixed string.
        // The method returns without setting any color. An empty operand list makes Substring
        // throw.
        if (operands.Length != 3 && operands.Length != 4
            && cs != null && cs.avfz == ColorSpaceType.RGB)
        {
            value = String.Join("", operands);

            if (value.Substring(0, 1) == PdfNamedAction.b("\u0082\u0088\u0081\u0087/", 18))
            {
                // This is pattern
                CreatePatternBrush(value.TrimStart(new Char[] { '/' }));
            }

            return;
        }

        // With no color space, a pattern name builds a brush and falls back to white (1, 1, 1)
        // when no brush results. Otherwise the first operand is read as a gray level and copied to
        // all three channels: "0.5" gives {0.5, 0.5, 0.5}, so each channel becomes 127. TryParse
        // leaves 0 for an operand it can't read.
        if (cs == null)
        {
            value = String.Join("", operands);

            if (value.Substring(0, 1) == PdfNamedAction.b("\u0082\u0088\u0081\u0087/", 18))
            {
                // This is pattern
                CreatePatternBrush(value.TrimStart(new Char[] { '/' }));

                if (brush == null)
                    rgb = new float[] { 1f, 1f, 1f };
            }
            else
            {
                // Assuming this as Format 'sc' (stroking color)
                float[] values1 = new float[operands.Length];

                for (int i = 0; i < operands.Length; i++)
                    float.TryParse(operands[i], out values1[i]);

                rgb = new float[] { values1[0], values1[0], values1[0] };
            }
        }
        else
        {
            // The culture is switched to invariant because the TryParse calls below use the
            // current culture, and PDF numbers always use '.' as the decimal point. It is restored
            // at the end of this branch.
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;

            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

            float[] values = new float[operands.Length];

            for (int i = 0; i < operands.Length; i++)
                float.TryParse(operands[i], out values[i]);

            // Spaces not of RGB type always convert through ToRGB.
            if (cs.ColorSpace != ColorSpaceType.RGB)
            {
                rgb = cs.ToRGB(values);
            }
            else if (values.Length == 1 || (cs is CalRGBColor)
                || cs.NumComponents == 2 || cs.NumComponents == 4)
            {
                rgb = cs.ToRGB(values);
            }
            else
            {
                // Otherwise the three operands are stored reversed for ApplyColorComponents: "1 0
                // 0" becomes rgb {0, 0, 1}, which yields red 255.
                rgb[2] = values[0];
                rgb[1] = values[1];
                rgb[0] = values[2];
            }

            // Four operands ending in a '/' name mean color components plus a pattern. The color
            // is applied first, then hcg receives a separate value and the pattern brush is built.
            // colorHandled stops the color from being applied a second time below.
            if (operands != null && operands.Length == 4 && operands[3][0] == '/')
            {
                ApplyColorComponents(stroking, rgb);

                hcg(__n3fdba35f04dc8c462986c992());

                CreatePatternBrush(operands[3].TrimStart(new Char[] { '/' }));

                colorHandled = true;
            }

            Thread.CurrentThread.CurrentCulture = currentCulture;
        }

        if (!colorHandled)
            ApplyColorComponents(stroking, rgb);
    }

    /// <summary>
    /// Returns silently when there are no resources or the name is absent. For pattern types it
    /// does not handle, it leaves the brush field unchanged.
    /// </summary>
    private void CreatePatternBrush(String name)
    {
        if (Resources == null)
            return;

        if (!Resources.anet(name))
            return;

        ContentStream2 pattern = Resources.aneu(name) as ContentStream2;

        ResourceStore patternResources = pattern.xhn();

        // When the pattern's own resources hold a dictionary under a fixed key, the pattern stream
        // is drawn straight into a bitmap whose two sides are clamped by LimitTileSize, and that
        // bitmap becomes the texture.
        if (patternResources.anet(PdfNamedAction.b("\u008e\u007d\u0082\u0085\u007e\u0087", 7))
            && patternResources.anes()[PdfNamedAction.b("\u008e\u007d\u0082\u0085\u007e\u0087", 7)] is PdfDictionary)
        {
            PdfDictionary X = patternResources.anes()[PdfNamedAction.b("\u008e\u007d\u0082\u0085\u007e\u0087", 7)] as PdfDictionary;

            // Limit the image to twice the page size
            Bitmap image = new Bitmap(
                LimitTileSize((X.jrd(PdfNamedAction.b("\u008a\u007d\u0085\u007c\u0080\u0089\u0075\u0088\u0085\u008a", 7)) as PdfNumber).IntValue(),
                    Context.PageBounds().Width),
                LimitTileSize((X.jrd(PdfNamedAction.b("\u008a\u007d\u0085\u007c\u0080\u0089\u0075\u0088\u0085\u008a", 7)) as PdfNumber).IntValue(),
                    Context.PageBounds().Height),
                PixelFormat.Format32bppPArgb);

            // The Graphics is disposed in finally, so the bitmap is finished before the texture
            // wraps it, even if drawing throws.
            Graphics gdi = Graphics.FromImage(image);
            try
            {
                gdi.PageUnit = GraphicsUnit.Point;

                pattern.xhf(gdi, Resources, hcw());
            }
            finally
            {
                if (gdi != null) gdi.Dispose();
            }

            TextureBrush texture = new TextureBrush(image);

            IEnabledCheck matrixEntry = pattern.xhl(PdfNamedAction.b("\u008b\u0083\u0079\u0080\u008a\u0087", 7));

            if (matrixEntry is PdfArray)
            {
                PdfArray matrix = matrixEntry as PdfArray;

                // Only elements 0 and 3 of the matrix array, the scale terms of a six-number
                // matrix, are applied. Translation and skew are not used.
                texture.ScaleTransform((matrix.GetItemAt(0) as PdfNumber).FloatValue(), (matrix.GetItemAt(3) as PdfNumber).FloatValue());
            }

            brush = texture;
            return;
        }

        // Patterns whose dictionary lacks a fixed key are skipped.
        if (!pattern.xhm().jrl(new PdfName(PdfNamedAction.b("\u0086\u007f\u0079\u0080\u0080\u0081", 7))))
            return;

        PdfDictionary patternDictionary = pattern.xhm();

        PdfNumber patternType = patternDictionary.jrc(new PdfName(PdfNamedAction.b("\u0080\u0086\u0082\u007f", 7))) as PdfNumber;

        if (patternType != null && patternType.IntValue() == 2)
        {
            PdfDictionary shading;

            // The shading entry may be an indirect reference, which alhl resolves, or an inline
            // dictionary.
            if (patternDictionary.jrd(PdfNamedAction.b("", 7)) is PdfReference)
                shading = (patternDictionary.jrd(PdfNamedAction.b("", 7)) as PdfReference).alhl() as PdfDictionary;
            else
                shading = patternDictionary.jrd(PdfNamedAction.b("", 7)) as PdfDictionary;

            if (!shading.jro(PdfNamedAction.b("", 7)))
                return;

            PdfName colorSpaceName = shading.jrd(PdfNamedAction.b("", 7)) as PdfName;

            if (!PdfName.__n6b86b273ff34fce19d6b804e(colorSpaceName, null))
                return;

            // ResolveColorSpace may return null, and that null is passed on to ShadingRenderer as
            // is.
            PDFColorSpace colorSpace = ResolveColorSpace(new String[] { colorSpaceName.adly() });

            ShadingRenderer renderer = new ShadingRenderer(shading, colorSpace, false);

            brush = renderer.CreateBrush(patternDictionary.jrd(PdfNamedAction.b("", 7)));

            hcp().almj().__n6f4b6612125fb3a0daecd279(brush);
            return;
        }

        // Tiling patterns are drawn into a bitmap tile by RenderPatternTile, which also sets the
        // brush.
        if (patternType != null && patternType.IntValue() == 1)
        {
            // Type 1-Tiling pattern
            pattern.xhf(PdfNamedAction.b("\u0080\u0086\u0082\u007f", 7));

            this.RenderPatternTile(pattern);
        }
    }

    /// <summary>
    /// Clamps a size to the range 1..ceil(2 * pageSize). For example, size 5000 with a 612-point
    /// page gives a limit of 1224 and returns 1224. Size 0 returns 1, and a zero page size still
    /// allows 1.
    /// </summary>
    private static int LimitTileSize(int size, float pageSize)
    {
        int limit = Math.Max(1, (int)Math.Ceiling(2 * pageSize));
        return Math.Min(Math.Max(size, 1), limit);
    }

    private void RenderPatternTile(ContentStream2 pattern)
    {
        // Getting pattern
        PdfDictionary X = pattern.xhm();

        PdfArray org = X.jrd(PdfNamedAction.b("\u0080\u0086\u0082\u007f", 14)) as PdfArray;

        PdfNumber stepX = X.jrd(PdfNamedAction.b("\u0086\u0088\u0073\u0073", 14)) as PdfNumber;

        PdfNumber stepY = X.jrd(PdfNamedAction.b("\u0086\u0088\u0073\u0073", 14)) as PdfNumber;

        PdfArray bbox = X.jrd(PdfNamedAction.b("\u0080\u0086\u0082\u007f", 14)) as PdfArray;

        RectangleF bounds = org.GetBounds();

        // We need to invert the rectangle because of GDI+ coordinate 
        // system
        RectangleF clipBounds = new RectangleF(bounds.X, -bounds.Y,
            bounds.Width, -bounds.Height);

        float h = stepX.FloatValue();
        float v = stepY.FloatValue();

        var patternMatrix = new Matrix();
        var flippedMatrix = new Matrix();

        // Without this array both matrices stay identity. The flipped copy negates only the y
        // translation element.
        if (bbox != null)
        {
            patternMatrix = new Matrix(
                (bbox.GetItemAt(0) as PdfNumber).FloatValue(),
                (bbox.GetItemAt(1) as PdfNumber).FloatValue(),
                (bbox.GetItemAt(2) as PdfNumber).FloatValue(),
                (bbox.GetItemAt(3) as PdfNumber).FloatValue(),
                (bbox.GetItemAt(4) as PdfNumber).FloatValue(),
                (bbox.GetItemAt(5) as PdfNumber).FloatValue());

            flippedMatrix = new Matrix(patternMatrix.Elements[0], patternMatrix.Elements[1],
                patternMatrix.Elements[2], patternMatrix.Elements[3],
                patternMatrix.Elements[4], -patternMatrix.Elements[5]);
        }

        var bboxPath = new GraphicsPath();
        // The rectangle is at least one step wide and high, and its bounds are taken after the
        // pattern matrix is applied.
        bboxPath.AddRectangle(new RectangleF(bounds.X, bounds.Y, Math.Max(bounds.Width, h), Math.Max(bounds.Height, v)));
        var realBBox = bboxPath.GetBounds(patternMatrix);

        // Limit the tile to twice the page size
        if (realBBox.Width > 2 * Context.PageBounds().Width)
            realBBox.Width = 2 * Context.PageBounds().Width;

        if (realBBox.Height > 2 * Context.PageBounds().Height)
            realBBox.Height = 2 * Context.PageBounds().Height;

        // The tile's top edge is -Y - Height, which flips the transformed box into GDI+
        // orientation.
        RectangleF tileBounds = new RectangleF(realBBox.X, -realBBox.Y - realBBox.Height,
            realBBox.Width, realBBox.Height);

        float DPI = 72f;
        float dpi = 96f;

        // Points are converted to pixels at 96/72, so a 72-point tile is 96 pixels wide. A zero
        // result is raised to 1 because Bitmap rejects zero sizes.
        int width = Math.Abs((int)(tileBounds.Width * dpi / DPI));
        int height = Math.Abs((int)(tileBounds.Height * dpi / DPI));

        if (width == 0)
            width = 1;

        if (height == 0)
            height = 1;

        var drawSurface = new Bitmap(width, height,
           PixelFormat.Format32bppArgb);
        drawSurface.SetResolution(dpi, dpi);

        Graphics gdi = Graphics.FromImage(drawSurface);
        try
        {
            // Multiply prepends by default, so points pass through flippedMatrix first and are
            // then moved so the tile's corner lands at the bitmap origin.
            var adjustedMatrix = new Matrix();
            adjustedMatrix.Translate(-tileBounds.X, -tileBounds.Y);
            adjustedMatrix.Multiply(flippedMatrix);

            gdi.SmoothingMode = SmoothingMode.HighQuality;
            gdi.CompositingQuality = CompositingQuality.HighQuality;
            gdi.PageUnit = GraphicsUnit.Point;
            gdi.Transform = adjustedMatrix;
            // Color.Empty has zero alpha, so uncovered tile pixels stay transparent.
            gdi.Clear(Color.Empty);
            // Clip in user space
            gdi.SetClip(clipBounds);

            pattern.xhi(hcw().Page());

            pattern.xhl(hci());

            // The entry under this key is taken out of the pattern dictionary only while the tile
            // is drawn, and bbox is put back right after drawing.
            X.jrp(PdfNamedAction.b("\u0080\u0086\u0082\u007f", 14));

            pattern.xhi(gdi, Resources, hcw());

            X.jrc(new PdfName(PdfNamedAction.b("\u0080\u0086\u0082\u007f", 14)), bbox);
        }
        finally
        {
            if (gdi != null) gdi.Dispose();
        }

        // The brush transform moves the texture back to the tile origin and scales each pixel to
        // its size in points at the bitmap's resolution, undoing the 96/72 enlargement.
        var matrix = new Matrix();
        matrix.Translate(tileBounds.X, tileBounds.Y);
        matrix.Scale(
            new PdfUnitConvertor(drawSurface.HorizontalResolution).ConvertFromPixels(1f, PdfUnitConvertor.cnz(GraphicsUnit.Point)),
            new PdfUnitConvertor(drawSurface.VerticalResolution).ConvertFromPixels(1f, PdfUnitConvertor.cnz(GraphicsUnit.Point)));

        var texture = new TextureBrush(drawSurface);
        texture.WrapMode = WrapMode.Tile;
        texture.Transform = matrix;
        brush = texture;

        hcp().almj().__n6f4b6612125fb3a0daecd279(texture);
    }

    private void SetDoubleValue(String[] operands)
    {
        // The operand is parsed as float and then widened, so the value keeps only float
        // precision: "0.1" becomes about 0.100000001490116.
        float value = float.Parse(operands[0]);
        hcp().almp((double)value);
    }

    private void SetIntegerColor(String[] operands)
    {
        int value = int.Parse(operands[0]);
        hcp().almo(value);
    }

    private void SetFloatColor(String[] operands)
    {
        float value = float.Parse(operands[0]);
        hcp().almk(value);
    }

    /// <summary>
    /// Returns when there are no operands or the stripped name is not in Resources.
    /// </summary>
    private void ApplyPatternOperands(String[] operands)
    {
        if (operands.Length <= 0)
            return;

        String resourcesKey = operands[0].Replace(PdfNamedAction.b("\u007f\u0080\u0081\u0086/", 1), "");

        if (!Resources.anet(resourcesKey))
            return;

        ContentStream2 form = Resources.aneu(resourcesKey) as ContentStream2;

        // A resource that is not already a ContentStream2 is wrapped in a new one built from its
        // dictionary and key.
        if (form == null)
        {
            form = new ContentStream2(Resources.aneu(resourcesKey) as PdfDictionary, resourcesKey);
        }

        if (!hcb())
        {
            form.xhg(hbz());
        }

        // Page and state are set on the stream before it is drawn with this object's resources and
        // this operator instance.
        form.xhi(hcw().Page());
        form.xhl(hci());

        form.xhi(Resources, this);
    }

    internal void ApplyDefaultColor()
    {
        this.ProcessPages(false);
    }
}
