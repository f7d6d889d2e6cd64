/*
 * Turns PDF color and pattern operands into drawing state for the renderer. ApplyColorOperator
 * parses the operands and converts them to an RGB triple through the current color space, then
 * hands the triple to SetColorComponents, which writes the fill or stroke color of the state
 * returned by DrawState. Operands that name a pattern go to LoadBrush instead. LoadBrush resolves
 * the pattern from the inherited or page resources and builds fillBrush as a shading brush, a
 * hatch brush or, through RenderTilingPattern, a tiled bitmap brush. brushCache keeps a clone of
 * each built brush by name, so later uses clone from it rather than rebuilding.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Threading;
using LanvoDex.Actions;

internal partial class ContentStreamRenderer : IDisposable, IPageStyle
{
    private void ApplyColorOperator(string[] operands, string colorOperator, LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace)
    {
        bool patternApplied = false;
        float[] rgb = new float[3];

        // This route applies to a space whose gat is RGB when the operand count is neither 3 nor
        // 4. The joined operands are only tried as a pattern name, and the color is left unchanged
        // whether or not a pattern matched.
        if (operands.Length != 3 && operands.Length != 4 && colorSpace != null && colorSpace.gat == LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB)
        {
            string joined = string.Join("", operands);
            // The first character is compared with a marker string. When it matches, leading
            // slashes are trimmed to get the resource name.
            if (joined.Substring(0, 1) == PdfNamedAction.b("", 10))
            {
                string patternName = joined.TrimStart(new char[] { '/' });
                if (!brushCache.ContainsKey(patternName))
                {
                    LoadBrush(patternName);
                }
                else
                {
                    // On a cache hit, fillBrush becomes a clone, so the cached brush itself is
                    // never handed out and can outlive fillBrush.
                    fillBrush = brushCache[patternName].Clone() as Brush;
                }
            }
            return;
        }

        // With no color space, the operands are read either as a pattern name or as a gray level.
        if (colorSpace == null)
        {
            string joined = string.Join("", operands);
            if (joined.Substring(0, 1) == PdfNamedAction.b("", 10))
            {
                string patternName = joined.TrimStart(new char[] { '/' });
                if (!brushCache.ContainsKey(patternName))
                {
                    LoadBrush(patternName);
                }
                else
                {
                    fillBrush = brushCache[patternName].Clone() as Brush;
                }
                // A built brush means the pattern will paint. If LoadBrush produced none, white
                // (1,1,1, scaled to 255,255,255) is set as the color instead.
                if (fillBrush != null)
                {
                    return;
                }
                rgb = new float[] { 1f, 1f, 1f };
            }
            else
            {
                float[] gray = new float[operands.Length];
                for (int n = 0; n < operands.Length; n++)
                {
                    // TryParse leaves 0 for an unparsable operand, so that gray becomes black.
                    float.TryParse(operands[n], out gray[n]);
                }
                // Gray uses only the first operand, copied to all three channels. For example,
                // "0.5" gives 127 in each channel after scaling.
                rgb = new float[] { gray[0], gray[0], gray[0] };
            }
            SetColorComponents(colorOperator, rgb);
            return;
        }

        // The current culture is swapped for the invariant one while parsing, so a '.' decimal
        // point is read the same on every machine. It is restored before the color is set.
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
        float[] components = new float[operands.Length];
        for (int g = 0; g < operands.Length; g++)
        {
            float.TryParse(operands[g], out components[g]);
        }

        // ToRGB handles every case except a plain RGB space given more than one component whose
        // NumComponents is neither 2 nor 4. That case copies the operands directly.
        if (colorSpace.ColorSpace != LanvoDex.General.Render.ColorSpace.ColorSpaceType.RGB
            || components.Length == 1
            || colorSpace is LanvoDex.General.Render.ColorSpace.CalRGBColor
            || colorSpace.NumComponents == 2
            || colorSpace.NumComponents == 4)
        {
            rgb = colorSpace.ToRGB(components);
        }
        else
        {
            // SetColorComponents reads index 2 as red and index 0 as blue, so the first operand is
            // stored at index 2. Operands 1 0 0 give red 255.
            rgb[2] = components[0];
            rgb[1] = components[1];
            rgb[0] = components[2];
        }

        // Four operands whose last starts with '/' carry a color plus a pattern name. The color is
        // set first, then the brush, and patternApplied keeps the color from being set a second
        // time below.
        if (operands != null && operands.Length == 4 && operands[3][0] == '/')
        {
            SetColorComponents(colorOperator, rgb);
            string patternName = operands[3].TrimStart(new char[] { '/' });
            if (!brushCache.ContainsKey(patternName))
            {
                LoadBrush(patternName);
            }
            else
            {
                fillBrush = brushCache[patternName].Clone() as Brush;
            }
            patternApplied = true;
        }

        Thread.CurrentThread.CurrentCulture = culture;
        if (!patternApplied)
        {
            SetColorComponents(colorOperator, rgb);
        }
    }

    /// <summary>
    /// A component above 1 is taken as already on the 0-255 scale, and anything up to 1 is
    /// multiplied by 255 and then truncated by the byte cast. For example, 0.5 becomes 127, 1
    /// becomes 255, and 200 stays 200.
    /// </summary>
    private void SetColorComponents(string colorOperator, float[] components)
    {
        float red = components[2] > 1f ? components[2] : components[2] * 255f;
        float green = components[1] > 1f ? components[1] : components[1] * 255f;
        float blue = components[0] > 1f ? components[0] : components[0] * 255f;

        GraphicsState4 state = DrawState();
        // The operator is compared with one string to select the fill color; any other operator
        // sets the stroke color.
        if (colorOperator == PdfNamedAction.b("", 9))
        {
            // An empty color has alpha 0, so it gets full opacity. Otherwise the existing alpha is
            // kept and only the channels change.
            if (state.FillColor == Color.Empty)
            {
                state.FillColor = Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
            }
            else
            {
                state.FillColor = Color.FromArgb(DrawState().FillColor.A, (byte)red, (byte)green, (byte)blue);
            }
        }
        else
        {
            if (state.StrokeColor == Color.Empty)
            {
                state.StrokeColor = Color.FromArgb(255, (byte)red, (byte)green, (byte)blue);
            }
            else
            {
                state.StrokeColor = Color.FromArgb(DrawState().StrokeColor.A, (byte)red, (byte)green, (byte)blue);
            }
        }
    }

    /// <summary>
    /// The current fillBrush is always disposed first, so fillBrush ends null unless a pattern
    /// below produces a brush.
    /// </summary>
    private void LoadBrush(string name)
    {
        if (fillBrush != null)
        {
            fillBrush.Dispose();
            fillBrush = null;
        }

        PdfDictionary patterns = null;
        // Whenever inherited resources exist, they take precedence both for the pattern dictionary
        // and for the pattern lookup.
        bool useInherited = inheritedResources != null;
        if (useInherited && inheritedResources.Contains(PdfNamedAction.b("", 0)))
        {
            patterns = inheritedResources.anxk(PdfNamedAction.b("", 0)) as PdfDictionary;
        }
        else if (resources.Contains(PdfNamedAction.b("", 0)))
        {
            patterns = resources.anxk(PdfNamedAction.b("", 0)) as PdfDictionary;
        }

        if ((resources != null && resources.Contains(name)) || (patterns != null && patterns.ContainsKey2(name)))
        {
            ContentOperator pattern = useInherited
                ? inheritedResources.anxk(name) as ContentOperator
                : resources.anxk(name) as ContentOperator;
            // When the resource lookup yields no ContentOperator, an entry of the patterns
            // dictionary given as an indirect reference is dereferenced and wrapped.
            if (pattern == null && patterns.kiu(name) is IndirectReference)
            {
                pattern = new ContentOperator((patterns.kiu(name) as IndirectReference).GetInnerObject() as PdfDictionary, name);
            }
            if (pattern == null)
            {
                return;
            }

            pattern.yaa();
            if (pattern.xzw().ContainsKey3(new PdfName(PdfNamedAction.b("", 0))))
            {
                PdfDictionary patternDictionary = pattern.xzw();
                PdfNumber patternType = patternDictionary.kis(new PdfName(PdfNamedAction.b("", 0))) as PdfNumber;
                PdfNumber paintType = patternDictionary.kis(new PdfName(PdfNamedAction.b("", 0))) as PdfNumber;
                PdfNumber tilingType = patternDictionary.kis(new PdfName(PdfNamedAction.b("", 0))) as PdfNumber;

                // Pattern type 2 builds a shading brush. The shading dictionary may be inline or
                // an indirect reference, and a brush is made only when it names its color space
                // with a PdfName.
                if (patternType != null && patternType.aeds() == 2)
                {
                    PdfDictionary shading = patternDictionary.kiu(PdfNamedAction.b("", 0)) is IndirectReference
                        ? (patternDictionary.kiu(PdfNamedAction.b("", 0)) as IndirectReference).GetInnerObject() as PdfDictionary
                        : patternDictionary.kiu(PdfNamedAction.b("", 0)) as PdfDictionary;
                    if (shading.ContainsKey2(PdfNamedAction.b("", 0)))
                    {
                        PdfName colorSpaceName = shading.kiu(PdfNamedAction.b("", 0)) as PdfName;
                        if (colorSpaceName != null)
                        {
                            LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace = ParseColorSpace(new string[] { colorSpaceName.aeee() });
                            ShadingRenderer shadingRenderer = new ShadingRenderer(shading, colorSpace, false);
                            fillBrush = shadingRenderer.CreateBrush(patternDictionary.kiu(PdfNamedAction.b("", 0)));
                        }
                    }
                }
                else if (patternType != null && patternType.aeds() == 1)
                {
                    // For pattern type 1, paint type 2 with tiling type 1 yields a diagonal-cross
                    // hatch in Tint over a transparent background. Paint type 2 with any other
                    // tiling type leaves fillBrush null, and other paint types are rendered to a
                    // bitmap.
                    if (paintType != null && paintType.aeds() == 2)
                    {
                        if (tilingType != null && tilingType.aeds() == 1)
                        {
                            fillBrush = new HatchBrush(HatchStyle.DiagonalCross, Tint, Color.FromArgb(0, 0, 0, 0));
                        }
                    }
                    else
                    {
                        pattern.xzt(PdfNamedAction.b("", 0));
                        RenderTilingPattern(pattern);
                    }
                }
            }
        }

        // The cache stores its own clone and never replaces an existing name, so the first brush
        // built for a name is the one reused.
        if (fillBrush != null && !brushCache.ContainsKey(name))
        {
            brushCache.Add(name, fillBrush.Clone() as Brush);
        }
    }

    /// <summary>
    /// Draws one pattern cell into an ARGB bitmap at canvas resolution and sets fillBrush to a
    /// TextureBrush that repeats it.
    /// </summary>
    private void RenderTilingPattern(ContentOperator pattern)
    {
        PdfDictionary patternDictionary = pattern.xzw();
        PdfArray bboxArray = patternDictionary.kiu(PdfNamedAction.b("", 8)) as PdfArray;
        PdfNumber xStep = patternDictionary.kiu(PdfNamedAction.b("", 8)) as PdfNumber;
        PdfNumber yStep = patternDictionary.kiu(PdfNamedAction.b("", 8)) as PdfNumber;
        PdfArray matrixArray = patternDictionary.kiu(PdfNamedAction.b("", 8)) as PdfArray;
        RectangleF bbox = bboxArray.apol();
        // The clip rectangle for drawing the cell, with origin Y and height negated to match the
        // flipped vertical axis.
        RectangleF clip = new RectangleF(bbox.X, -bbox.Y, bbox.Width, -bbox.Height);
        float xStepValue = xStep.aedt();
        float yStepValue = yStep.aedt();
        Matrix patternMatrix = new Matrix();
        Matrix flippedMatrix = new Matrix();

        if (matrixArray != null)
        {
            patternMatrix = new Matrix(
                (matrixArray.apoh(0) as PdfNumber).aedt(),
                (matrixArray.apoh(1) as PdfNumber).aedt(),
                (matrixArray.apoh(2) as PdfNumber).aedt(),
                (matrixArray.apoh(3) as PdfNumber).aedt(),
                (matrixArray.apoh(4) as PdfNumber).aedt(),
                (matrixArray.apoh(5) as PdfNumber).aedt());
            // The same matrix with the vertical translation negated, matching the flipped Y axis
            // used when drawing into the bitmap.
            flippedMatrix = new Matrix(patternMatrix.Elements[0], patternMatrix.Elements[1], patternMatrix.Elements[2], patternMatrix.Elements[3], patternMatrix.Elements[4], -patternMatrix.Elements[5]);
        }

        GraphicsPath path = new GraphicsPath();
        // The cell spans at least one step in each direction, so spacing larger than the bounding
        // box remains as empty area in the tile.
        path.AddRectangle(new RectangleF(bbox.X, bbox.Y, Math.Max(bbox.Width, xStepValue), Math.Max(bbox.Height, yStepValue)));
        RectangleF bounds = path.GetBounds(patternMatrix);

        // Bounds are capped at twice the page size from page.zvk(). For example, a width of 2000
        // on a page 612 wide becomes 1224.
        if (bounds.Width > 2f * page.zvk().Width)
        {
            bounds.Width = 2f * page.zvk().Width;
        }
        if (bounds.Height > 2f * page.zvk().Height)
        {
            bounds.Height = 2f * page.zvk().Height;
        }

        RectangleF tile = new RectangleF(bounds.X, -bounds.Y - bounds.Height, bounds.Width, bounds.Height);
        // A capped tile lying more than one width to the left of the origin is moved one width to
        // the right.
        if (tile.X < -tile.Width && bounds.Width == 2f * page.zvk().Width)
        {
            tile.X += tile.Width;
        }

        float pointsPerInch = 72f;
        // Points convert to pixels at 72 per inch, so a 100-point tile at 96 dpi gives 133 pixels.
        // A zero result is raised to 1 because Bitmap rejects a zero size.
        int width = Math.Abs((int)(tile.Width * Canvas().DpiX / pointsPerInch));
        int height = Math.Abs((int)(tile.Height * Canvas().DpiY / pointsPerInch));
        width = width == 0 ? 1 : width;
        height = height == 0 ? 1 : height;

        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bitmap.SetResolution(Canvas().DpiX, Canvas().DpiY);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            Matrix transform = new Matrix();
            // The translation puts the tile's corner at the bitmap origin before the flipped
            // pattern matrix applies.
            transform.Translate(-tile.X, -tile.Y);
            transform.Multiply(flippedMatrix);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.Transform = transform;
            // A negative product of the two shear elements triggers an extra 180-degree rotation.
            if (flippedMatrix.Elements[1] * flippedMatrix.Elements[2] < 0f)
            {
                graphics.RotateTransform(180f);
            }
            // Color.Empty is transparent, so parts of the tile the cell does not cover stay
            // see-through.
            graphics.Clear(Color.Empty);
            graphics.SetClip(clip);
            pattern.xzv(Page().zvj());
            pattern.xzu(IsPathOpen());
            // The entry is taken out of the pattern dictionary while xzt draws the cell with the
            // graphics, the resources and this renderer. It is written back from matrixArray
            // afterward.
            patternDictionary.Remove(PdfNamedAction.b("", 8));
            pattern.xzt(graphics, resources, this);
            patternDictionary.kit(new PdfName(PdfNamedAction.b("", 8)), (PdfObject)matrixArray);
        }

        // Maps the bitmap back to the tile position and scales each pixel to its size in the
        // canvas PageUnit, so the texture lines up with the page drawing.
        Matrix brushTransform = new Matrix();
        brushTransform.Translate(tile.X, tile.Y);
        brushTransform.Scale(
            new LanvoDex.Graphics.PdfUnitConvertor(bitmap.HorizontalResolution).ConvertFromPixels(1f, LanvoDex.Graphics.PdfUnitConvertor.axfj(Canvas().PageUnit)),
            new LanvoDex.Graphics.PdfUnitConvertor(bitmap.VerticalResolution).ConvertFromPixels(1f, LanvoDex.Graphics.PdfUnitConvertor.axfj(Canvas().PageUnit)));
        TextureBrush brush = new TextureBrush(bitmap);
        brush.WrapMode = WrapMode.Tile;
        brush.Transform = brushTransform;
        fillBrush = brush;
    }

    private void SetLineWidth(string[] operands)
    {
        // float.Parse uses the current culture and throws on an unparsable operand or an empty
        // operands array.
        lineWidth2 = float.Parse(operands[0]);
    }

    private void SetFlatness(string[] operands)
    {
        // The first operand is stored in TextLeading and is parsed the same way as in
        // SetLineWidth.
        TextLeading = float.Parse(operands[0]);
    }
}
