/*
 * Turns color operands into the renderer's stroke or fill state. SetColorFromOperands sorts
 * operands into a pattern name (leading "/"), gray values or color components. Names are served
 * from BrushCache or passed to SetBrushFromResource. Numbers are parsed, converted to RGB and
 * written by ApplyColorComponents. SetBrushFromResource builds a shading brush, a hatch brush or,
 * through RenderPattern, a tiled texture brush, then caches a clone. All of these share fillBrush,
 * BrushCache, nav and resources.
 */
using System;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Threading;
using LanvoDex.General.Render.ColorSpace;
using LanvoDex.Graphics;

internal partial class GraphicsRenderer : IDisposable, DocumentContext3
{
    /// <summary>
    /// Sets the current color or pattern from the operands.
    /// </summary>
    /// <param name="arr">Parameter</param>
    /// <param name="visitBrushName">Parameter</param>
    /// <param name="colorSpace">Parameter</param>
    private void SetColorFromOperands(string[] arr, string visitBrushName, PDFColorSpace colorSpace)
    {
        // Set when a trailing pattern name has already set the brush, so the final
        // ApplyColorComponents call is skipped.
        bool handled = false;
        // Slot 2 is read as red and slot 0 as blue by ApplyColorComponents, so every branch below
        // fills this array in that reversed order.
        float[] colorsg = new float[3];
        if (arr == null || arr.Length == 0)
        {
            return;
        }
        // In an RGB space, an operand count other than 3 or 4 is treated as a pattern name split
        // across operands; joining {"/P1"} gives "/P1" and the lookup key "P1". Names without a
        // leading "/" are ignored.
        if (arr.Length != 3 && arr.Length != 4 && colorSpace != null && colorSpace.ColorSpace == ColorSpaceType.RGB)
        {
            string brushName = string.Join("", arr);
            if (brushName.StartsWith("/", StringComparison.Ordinal))
            {
                string patternName = brushName.TrimStart('/');
                if (BrushCache.ContainsKey(patternName))
                {
                    this.fillBrush = BrushCache[patternName].Clone() as Brush;
                }
                else
                {
                    SetBrushFromResource(patternName);
                }
            }
            return;
        }
        // With no color space the operands are either a pattern name or a single gray value; extra
        // gray operands are parsed but only the first is used.
        if (colorSpace == null)
        {
            string brushName = string.Join("", arr);
            if (brushName.StartsWith("/", StringComparison.Ordinal))
            {
                string patternName = brushName.TrimStart('/');
                if (BrushCache.ContainsKey(patternName))
                {
                    this.fillBrush = BrushCache[patternName].Clone() as Brush;
                }
                else
                {
                    SetBrushFromResource(patternName);
                }
                // SetBrushFromResource clears fillBrush before its lookup, so null here means no
                // brush could be built and the color falls back to white.
                if (this.fillBrush != null)
                {
                    return;
                }
                // White in the 0–1 range; ApplyColorComponents scales each 1 to 255.
                colorsg = new float[] { 1f, 1f, 1f };
            }
            else
            {
                float[] grayComponents = new float[arr.Length];
                for (int j = 0; j < arr.Length; j++)
                {
                    // A value that fails to parse leaves 0 in its slot.
                    float.TryParse(arr[j], out grayComponents[j]);
                }
                colorsg = new float[] { grayComponents[0], grayComponents[0], grayComponents[0] };
            }
        }
        else
        {
            // get current culture info
            CultureInfo currentCulture = Thread.CurrentThread.CurrentCulture;
            // set invariant culture
            Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;
            // Parsing runs under the invariant culture so "0.5" reads with a dot whatever the
            // thread locale is; the caller's culture is put back at the end of this branch.
            // Unparsable operands stay 0.
            float[] colorComponents = new float[arr.Length];
            int i = 0;
            for (; i < arr.Length; i++)
            {
                float.TryParse(arr[i], out colorComponents[i]);
            }
            if (colorSpace.ColorSpace != ColorSpaceType.RGB)
            {
                // Every non-RGB space does its own conversion.
                colorsg = colorSpace.ToRGB(colorComponents);
            }
            else if (colorComponents.Length == 1 || colorSpace is CalRGBColor || colorSpace.NumComponents == 2
                || colorSpace.NumComponents == 4)
            {
                // Even in an RGB space, a single component, a CalRGB space or a space reporting 2
                // or 4 components is handed to the space's own conversion.
                colorsg = colorSpace.ToRGB(colorComponents);
            }
            else if (colorComponents.Length >= 3)
            {
                // Plain RGB is copied reversed into the slot order ApplyColorComponents reads; "1
                // 0 0" gives {0, 0, 1} and so red 255.
                colorsg[2] = colorComponents[0];
                colorsg[1] = colorComponents[1];
                colorsg[0] = colorComponents[2];
            }
            // Four operands ending in a name, such as "0.2 0.4 0.6 /P0", set the color from the
            // first three and then the brush from the name.
            if (arr != null && arr.Length == 4 && arr[3] != null && arr[3].Length > 0 && arr[3][0] == '/')
            {
                ApplyColorComponents(visitBrushName, colorsg);
                string pattern = arr[3].TrimStart('/');
                if (BrushCache.ContainsKey(pattern))
                {
                    this.fillBrush = BrushCache[pattern].Clone() as Brush;
                }
                else
                {
                    SetBrushFromResource(pattern);
                }
                handled = true;
            }
            // restore cached culture
            Thread.CurrentThread.CurrentCulture = currentCulture;
        }
        if (!handled)
        {
            ApplyColorComponents(visitBrushName, colorsg);
        }
    }

    /// <summary>
    /// Applies the color components to the graphics state.
    /// </summary>
    /// <param name="visitBrushName"></param>
    /// <param name="arr"></param>
    private void ApplyColorComponents(string visitBrushName, float[] arr)
    {
        // A component above 1 is taken as already on the 0–255 scale; otherwise it is scaled, so
        // 0.5 becomes 127.5 and the byte cast truncates it to 127.
        float r;
        float g;
        float b;
        if (arr[2] > 1)
        {
            r = arr[2];
        }
        else
        {
            r = arr[2] * 255f;
        }
        if (arr[1] > 1)
        {
            g = arr[1];
        }
        else
        {
            g = arr[1] * 255f;
        }
        if (arr[0] > 1)
        {
            b = arr[0];
        }
        else
        {
            b = arr[0] * 255f;
        }
        // "RG" targets the stroke color and any other name targets the fill color. An empty color
        // becomes opaque, while an existing color keeps its alpha so transparency set earlier
        // survives.
        if (visitBrushName == "RG")
        {
            if (GetGraphicsState().GetColor() == Color.Empty)
            {
                GetGraphicsState().SetColor(Color.FromArgb(255, (int)(byte)r, (int)(byte)g, (int)(byte)b));
            }
            else
            {
                GetGraphicsState().SetColor(Color.FromArgb(GetGraphicsState().GetColor().A, (byte)r,
                    (int)(byte)g, (int)(byte)b));
            }
        }
        else
        {
            if (GetGraphicsState().GetFillColor() == Color.Empty)
            {
                GetGraphicsState().SetFillColor(Color.FromArgb(255, (int)(byte)r, (int)(byte)g, (int)(byte)b));
            }
            else
            {
                GetGraphicsState().SetFillColor(Color.FromArgb(GetGraphicsState().GetFillColor().A, (byte)r,
                    (int)(byte)g, (int)(byte)b));
            }
        }
    }

    /// <summary>
    /// Set pattern.
    /// </summary>
    /// <param name="visitBrushName"></param>
    private void SetBrushFromResource(string visitBrushName)
    {
        // Disposing and clearing first means a failed lookup leaves fillBrush null, which
        // SetColorFromOperands checks.
        if (this.fillBrush != null)
        {
            this.fillBrush.Dispose();
            this.fillBrush = null;
        }
        PdfDictionary patterns = null;
        // The Pattern dictionary in nav is preferred; resources is consulted only when nav has
        // none.
        bool hasPageResources = nav != null;
        if (hasPageResources && nav.ContainsKey("Pattern"))
        {
            patterns = nav.GetItem("Pattern") as PdfDictionary;
        }
        else if (resources.ContainsKey("Pattern"))
        {
            patterns = resources.GetItem("Pattern") as PdfDictionary;
        }
        // The name may sit directly in resources or inside the Pattern dictionary.
        if ((resources != null && resources.ContainsKey(visitBrushName))
            || (patterns != null && patterns.ContainsKey(visitBrushName)))
        {
            ContentHelper pattern = null;
            if (hasPageResources)
            {
                pattern = nav.GetItem(visitBrushName) as ContentHelper;
            }
            else
            {
                pattern = resources.GetItem(visitBrushName) as ContentHelper;
            }
            // When the direct lookup yields nothing, an indirect reference in the Pattern
            // dictionary is resolved and wrapped under the same name.
            if (pattern == null && patterns != null && patterns.GetItem(visitBrushName) is PdfReference)
            {
                pattern = new ContentHelper((patterns.GetItem(visitBrushName) as PdfReference).GetObject() as PdfDictionary,
                    visitBrushName);
            }
            if (pattern == null)
            {
                return;
            }
            pattern.CreateResources();
            if (pattern.GetPageDictionary().ContainsKey(new PdfName("PatternType")))
            {
                PdfDictionary patternDict = pattern.GetPageDictionary();
                NumericPrimitive patternType = patternDict.GetItem(new PdfName("PatternType")) as NumericPrimitive;
                NumericPrimitive paintType = patternDict.GetItem(new PdfName("PaintType")) as NumericPrimitive;
                NumericPrimitive tilingType = patternDict.GetItem(new PdfName("TilingType")) as NumericPrimitive;
                // Shading patterns (PatternType 2). The Shading entry may be an indirect reference
                // or an inline dictionary. Only a ColorSpace given as a name is loaded; any other
                // form leaves no brush. The pattern's Matrix is passed to the brush.
                if (patternType != null && patternType.IntValue == 2)
                {
                    PdfDictionary shading;
                    if (patternDict.GetItem("Shading") is PdfReference)
                    {
                        shading = (patternDict.GetItem("Shading") as PdfReference).GetObject() as PdfDictionary;
                    }
                    else
                    {
                        shading = patternDict.GetItem("Shading") as PdfDictionary;
                    }
                    if (shading != null && shading.ContainsKey("ColorSpace"))
                    {
                        PdfName colorSpaceName = shading.GetItem("ColorSpace") as PdfName;
                        if (colorSpaceName != null)
                        {
                            PDFColorSpace colorSpace = LoadColorSpace(new string[] { colorSpaceName.GetName() });
                            ShadingRenderer shadingPattern = new ShadingRenderer(shading, colorSpace, false);
                            this.fillBrush = shadingPattern.CreateBrush(patternDict.GetItem("Matrix"));
                        }
                    }
                }
                else if (patternType != null && patternType.IntValue == 1)
                {
                    // Tiling patterns (PatternType 1). Uncolored ones (PaintType 2) with
                    // TilingType 1 become a diagonal-cross hatch in the pattern color over a
                    // transparent background, and other tiling types there get no brush. Colored
                    // ones are painted into a bitmap.
                    if (paintType != null && paintType.IntValue == 2)
                    {
                        if (tilingType != null && tilingType.IntValue == 1)
                        {
                            this.fillBrush = new HatchBrush(HatchStyle.DiagonalCross, GetPatternColor(), Color.FromArgb(0, 0, 0, 0));
                        }
                    }
                    else
                    {
                        pattern.ActionName = "Pattern";
                        RenderPattern(pattern);
                    }
                }
            }
        }
        // A clone is cached rather than fillBrush itself, because fillBrush is disposed at the
        // start of the next call. Names already cached are not added twice.
        if (this.fillBrush != null && !BrushCache.ContainsKey(visitBrushName))
        {
            BrushCache.Add(visitBrushName, this.fillBrush.Clone() as Brush);
        }
    }

    /// <summary>
    /// Renders a tiling pattern into a texture brush.
    /// </summary>
    /// <param name="pattern"></param>
    private void RenderPattern(ContentHelper pattern)
    {
        // BBox, XStep and YStep are required; without any of them the method returns and fillBrush
        // stays null.
        PdfDictionary patternDict = pattern.GetPageDictionary();
        PdfArray bBox = patternDict.GetItem("BBox") as PdfArray;
        NumericPrimitive xStep = patternDict.GetItem("XStep") as NumericPrimitive;
        NumericPrimitive yStep = patternDict.GetItem("YStep") as NumericPrimitive;
        PdfArray tileMatrix = patternDict.GetItem("Matrix") as PdfArray;
        if (bBox == null || xStep == null || yStep == null)
        {
            return;
        }
        RectangleF rect = bBox.ToRectangle();
        // The clip rectangle has Y and height negated to suit the flipped drawing space set up
        // below.
        var bbox = new RectangleF(rect.X, -rect.Y, rect.Width, -rect.Height);
        float width = xStep.Priority();
        float height = yStep.Priority();
        // mat is the pattern matrix as stored and is used for bounds. matrix is the same matrix
        // with its vertical translation negated, used for drawing. Both stay identity when no
        // Matrix is given.
        Matrix mat = new Matrix();
        Matrix matrix = new Matrix();
        if (tileMatrix != null)
        {
            mat = new Matrix((tileMatrix.GetItem(0) as NumericPrimitive).Priority(), (tileMatrix.GetItem(1) as NumericPrimitive).Priority(),
                (tileMatrix.GetItem(2) as NumericPrimitive).Priority(), (tileMatrix.GetItem(3) as NumericPrimitive).Priority(),
                (tileMatrix.GetItem(4) as NumericPrimitive).Priority(), (tileMatrix.GetItem(5) as NumericPrimitive).Priority());
            //modify matrix 
            matrix = new Matrix(mat.Elements[0], mat.Elements[1], mat.Elements[2], mat.Elements[3],
                mat.Elements[4], -mat.Elements[5]);
        }
        var bBoundingbox = new GraphicsPath();
        // The tile spans the larger of bounding box and step on each axis, so BBox 10 wide with
        // XStep 20 gives a 20-wide tile and a transparent gap between repeats.
        bBoundingbox.AddRectangle(new RectangleF(rect.X, rect.Y, Math.Max(rect.Width, width),
            Math.Max(rect.Height, height)));
        // The transformed tile bounds are capped at twice the page size on each axis, which bounds
        // the bitmap size.
        RectangleF bounds = bBoundingbox.GetBounds(mat);
        if (bounds.Width > 2 * Document.GetPageBounds().Width)
        {
            bounds.Width = 2 * Document.GetPageBounds().Width;
        }
        if (bounds.Height > 2 * Document.GetPageBounds().Height)
        {
            bounds.Height = 2 * Document.GetPageBounds().Height;
        }
        // Converts the bounds to the flipped vertical axis: the top edge becomes -(Y + Height).
        RectangleF area = new RectangleF(bounds.X, -bounds.Y - bounds.Height, bounds.Width, bounds.Height);
        if (area.X < -area.Width && bounds.Width == 2 * Document.GetPageBounds().Width)
        {
            area.X += area.Width;
        }
        // Points become pixels at the device resolution, so 144 pt at 96 dpi gives 192 px. Each
        // size is raised to at least 1 because a bitmap needs positive dimensions.
        int width2 = Math.Abs((int)(area.Width * GetGraphics().DpiX / 72f));
        int height2 = Math.Abs((int)(area.Height * GetGraphics().DpiY / 72f));
        if (width2 == 0)
        {
            width2 = 1;
        }
        if (height2 == 0)
        {
            height2 = 1;
        }
        // create patten image
        var patternBitmap = new Bitmap(width2, height2, PixelFormat.Format32bppArgb);
        patternBitmap.SetResolution(GetGraphics().DpiX, GetGraphics().DpiY);
        Graphics g = Graphics.FromImage(patternBitmap);
        try
        {
            // Moves the area's corner to the bitmap origin and then applies the adjusted matrix.
            // Point units match the 72-per-inch conversion used for the bitmap size.
            Matrix transform1 = new Matrix();
            transform1.Translate(-area.X, -area.Y);
            transform1.Multiply(matrix);
            g.SmoothingMode = SmoothingMode.HighQuality;
            g.CompositingQuality = CompositingQuality.HighQuality;
            g.PageUnit = GraphicsUnit.Point;
            g.Transform = transform1;
            // When the matrix's second and third elements have opposite signs, the drawing is
            // turned by 180 degrees.
            if (matrix.Elements[1] * matrix.Elements[2] < 0)
            {
                g.RotateTransform(180);
            }
            //convert pattern to image
            g.Clear(Color.Empty);
            g.SetClip(bbox);
            pattern.Page = GetPageContext().GetPage();
            pattern.IsInverted = GetInverted();
            // The Matrix entry is removed while the content is painted and restored afterwards,
            // because the tile transform above already includes it.
            patternDict.Remove("Matrix");
            pattern.PaintContent(g, resources, this);
            patternDict.SetItem(new PdfName("Matrix"), tileMatrix);
        }
        finally
        {
            // The graphics object is released even if painting throws.
            if (g != null)
            {
                g.Dispose();
            }
        }
        // Places the bitmap back at the area's origin and scales it from pixels into the target
        // graphics' page unit.
        Matrix transform = new Matrix();
        transform.Translate(area.X, area.Y);
        // convert pt to px
        transform.Scale(new PdfUnitConvertor(patternBitmap.HorizontalResolution).
                            ConvertFromPixels(1f, PdfUnitConvertor.ConvertUnits(GetGraphics().PageUnit)),
             new PdfUnitConvertor(patternBitmap.VerticalResolution).
                            ConvertFromPixels(1f, PdfUnitConvertor.ConvertUnits(GetGraphics().PageUnit)));
        var patternBrush = new TextureBrush(patternBitmap);
        // Tile mode repeats the bitmap across the whole filled region.
        patternBrush.WrapMode = WrapMode.Tile;
        patternBrush.Transform = transform;
        this.fillBrush = patternBrush;
    }

    private void SetLineWidth(string[] arr)
    {
        // Unlike the color parsing above, this uses the current culture and throws on unparsable
        // or missing operands.
        LineWidth = float.Parse(arr[0]);
    }

    private void SetMiterLimit(string[] arr)
    {
        // Uses the same parsing as SetLineWidth, so the same culture and exception behavior
        // applies.
        MiterLimit = float.Parse(arr[0]);
    }
}
