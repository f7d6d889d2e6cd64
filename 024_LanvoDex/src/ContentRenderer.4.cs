/*
 * Turns operand values from a page content stream into GDI+ drawing state for the renderer: color
 * components become ARGB colors, pattern resources become fill brushes, and named resource
 * elements are either drawn inside a saved graphics state or turned into a key/value map.
 * GetOrCreateBrush resolves a pattern and then hands a shading to ShadingRenderer, draws a tile
 * into a bitmap through RenderTileBitmap, or builds a hatch brush. The result lands in fillBrush,
 * with a clone kept in brushCache under the pattern name. ParseContentOperations scans the stored
 * operators and returns BuildParameterMap's result for the first one whose cleaned name matches.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Drawing.Text;

using LanvoDex.Actions;
using LanvoDex.Graphics;
using LanvoDex.General.Render.ColorSpace;

internal partial class ContentRenderer : IDisposable, IDrawingOptions
{
    /// <summary>
    /// Components are read in reverse order, index 2 becoming red and index 0 blue. Each is taken
    /// as already on the 0–255 scale when above 1, otherwise as a 0–1 fraction times 255, so [0.5,
    /// 1, 200] gives red 200, green 255 and blue 127 once the byte cast truncates 127.5. The
    /// operator name picks which of two colors on the xck() object is replaced.
    /// </summary>
    private void SetFillColor(string operatorName, float[] components)
    {
        float red = 0f;
        float green = 0f;
        float blue = 0f;
        // A value of exactly 1 takes the fraction branch and becomes 255.
        if (components[2] > 1)
        {
            red = components[2];
        }
        else
        {
            red = components[2] * 255;
        }
        if (components[1] > 1)
        {
            green = components[1];
        }
        else
        {
            green = components[1] * 255;
        }
        if (components[0] > 1)
        {
            blue = components[0];
        }
        else
        {
            blue = components[0] * 255;
        }
        if (operatorName == PdfNamedAction.b("", 2))
        {
            // Color.Empty has alpha 0, so copying its alpha would make the new color invisible; an
            // unset color gets full opacity instead, and a set one keeps its existing alpha.
            if (xck().pmj() == Color.Empty)
            {
                xck().pmk(Color.FromArgb(255, (byte)red, (byte)green, (byte)blue));
            }
            else
            {
                Color strokeColor = xck().pmj();
                xck().pmk(Color.FromArgb(strokeColor.A, (byte)red, (byte)green, (byte)blue));
            }
        }
        else
        {
            if (xck().pml() == Color.Empty)
            {
                xck().pmi(Color.FromArgb(255, (byte)red, (byte)green, (byte)blue));
            }
            else
            {
                Color fillColor = xck().pml();
                xck().pmi(Color.FromArgb(fillColor.A, (byte)red, (byte)green, (byte)blue));
            }
        }
    }
    /// <summary>
    /// The previous fillBrush is disposed first, so every path that assigns no new brush, including
    /// the early return, leaves the field null.
    /// </summary>
    private void GetOrCreateBrush(string name)
    {
        PdfDictionary patterns = null;
        bool hasParentResources = false;
        ContentElement pattern = null;
        PdfDictionary patternDictionary = null;
        PdfNumber patternType = null;
        PdfNumber paintType = null;
        PdfNumber tilingType = null;
        PdfDictionary shading = null;
        PdfName colorSpaceName = null;
        PDFColorSpace colorSpace;
        ShadingRenderer shadingRenderer;
        if (fillBrush != null)
        {
            fillBrush.Dispose();
            fillBrush = null;
        }
        hasParentResources = parentResources != null;
        // Pattern dictionary lookup prefers the parent resources and falls back to the local ones.
        if (hasParentResources && parentResources.anel(PdfNamedAction.b("", 11)))
        {
            patterns = parentResources.anem(PdfNamedAction.b("", 11)) as PdfDictionary;
        }
        else if (resources.anel(PdfNamedAction.b("", 11)))
        {
            patterns = resources.anem(PdfNamedAction.b("", 11)) as PdfDictionary;
        }

        if ((resources != null && resources.anel(name)) || (patterns != null && patterns.jqv(name)))
        {
            // When parent resources exist, the element is looked up only there.
            if (hasParentResources)
            {
                pattern = parentResources.anem(name) as ContentElement;
            }
            else
            {
                pattern = resources.anem(name) as ContentElement;
            }
            // A resource that is not already a ContentElement is taken from an indirect reference
            // in the pattern dictionary, dereferenced and wrapped.
            if (pattern == null && patterns.jqk(name) is PdfReference)
            {
                pattern = new ContentElement((patterns.jqk(name) as PdfReference).algz() as PdfDictionary, name);
            }
            if (pattern == null)
            {
                return;
            }
            pattern.xgt();
            if (pattern.xgs().jqs(new PdfName(PdfNamedAction.b("", 11))))
            {
                patternDictionary = pattern.xgs();
                patternType = patternDictionary.jqj(new PdfName(PdfNamedAction.b("", 11))) as PdfNumber;
                paintType = patternDictionary.jqj(new PdfName(PdfNamedAction.b("", 11))) as PdfNumber;
                tilingType = patternDictionary.jqj(new PdfName(PdfNamedAction.b("", 11))) as PdfNumber;
                // A type value of 2 leads to a shading brush and 1 to a tiled or hatched brush;
                // any other value or a missing entry leaves fillBrush null.
                if (patternType != null && patternType.adkv() == 2)
                {
                    // The shading entry may be stored inline or as an indirect reference, so both
                    // forms are handled.
                    if (patternDictionary.jqk(PdfNamedAction.b("", 11)) is PdfReference)
                    {
                        shading = (patternDictionary.jqk(PdfNamedAction.b("", 11)) as PdfReference).algz() as PdfDictionary;
                    }
                    else
                    {
                        shading = patternDictionary.jqk(PdfNamedAction.b("", 11)) as PdfDictionary;
                    }
                    if (shading.jqv(PdfNamedAction.b("", 11)))
                    {
                        colorSpaceName = shading.jqk(PdfNamedAction.b("", 11)) as PdfName;
                        // Only an entry that casts to PdfName produces a brush; any other kind
                        // leaves fillBrush null.
                        if (PdfName.AreNotEqual(colorSpaceName, null))
                        {
                            colorSpace = ResolveColorSpace(new string[] { colorSpaceName.EncodedName() });
                            shadingRenderer = new ShadingRenderer(shading, colorSpace, false);
                            fillBrush = shadingRenderer.CreateBrush(patternDictionary.jqk(PdfNamedAction.b("", 11)));
                        }
                    }
                }
                else if (patternType != null && patternType.adkv() == 1)
                {
                    // A missing paint type or one other than 2 draws the pattern's own content
                    // into a bitmap. With paint type 2, tiling type 1 yields a diagonal-cross
                    // hatch in Tint() over a transparent background, and other combinations
                    // produce no brush.
                    if (paintType == null || paintType.adkv() != 2)
                    {
                        pattern.xgl(PdfNamedAction.b("", 11));
                        RenderTileBitmap(pattern);
                    }
                    else if (tilingType != null && tilingType.adkv() == 1)
                    {
                        fillBrush = new HatchBrush(HatchStyle.DiagonalCross, Tint(), Color.FromArgb(0, 0, 0, 0));
                    }
                }
            }
        }
        // A clone is cached so the dispose at the start of the next call does not invalidate it;
        // an existing entry for the same name is never replaced.
        if (fillBrush != null && !brushCache.ContainsKey(name))
        {
            brushCache.Add(name, fillBrush.Clone() as Brush);
        }
    }
    /// <summary>
    /// Draws one tile of the pattern's content into an ARGB bitmap at the drawing surface's DPI,
    /// then wraps it in a tiling TextureBrush stored in fillBrush.
    /// </summary>
    private void RenderTileBitmap(ContentElement pattern)
    {
        PdfDictionary patternDictionary = pattern.xgs();
        PdfArray boundingBox = patternDictionary.jqk(PdfNamedAction.b("", 12)) as PdfArray;
        PdfNumber stepX = patternDictionary.jqk(PdfNamedAction.b("", 12)) as PdfNumber;
        PdfNumber stepY = patternDictionary.jqk(PdfNamedAction.b("", 12)) as PdfNumber;
        PdfArray patternMatrix = patternDictionary.jqk(PdfNamedAction.b("", 12)) as PdfArray;
        RectangleF boxRectangle = boundingBox.__n7902699be42c8a8e46fbbb45();
        // Y and height are negated to mirror the box vertically, matching the flipped coordinates
        // the tile is drawn in.
        RectangleF clipRectangle = new RectangleF(boxRectangle.X, (-boxRectangle.Y), boxRectangle.Width, (-boxRectangle.Height));
        float horizontalStep = stepX.adkw();
        float verticalStep = stepY.adkw();
        System.Drawing.Drawing2D.Matrix matrix = new Matrix();
        System.Drawing.Drawing2D.Matrix flippedMatrix = new Matrix();
        if (patternMatrix != null)
        {
            matrix = new Matrix((patternMatrix.aovl(0) as PdfNumber).adkw(), (patternMatrix.aovl(1) as PdfNumber).adkw(), (patternMatrix.aovl(2) as PdfNumber).adkw(), (patternMatrix.aovl(3) as PdfNumber).adkw(), (patternMatrix.aovl(4) as PdfNumber).adkw(), (patternMatrix.aovl(5) as PdfNumber).adkw());
            // Only the vertical translation is negated. Without a pattern matrix both matrices
            // stay identity.
            flippedMatrix = new Matrix(matrix.Elements[0], matrix.Elements[1], matrix.Elements[2], matrix.Elements[3], matrix.Elements[4], -matrix.Elements[5]);
        }
        GraphicsPath tilePath = new GraphicsPath();
        // The tile spans at least one step each way, so a box 10 wide with a step of 20 becomes 20
        // wide and the gap between repeats stays transparent.
        tilePath.AddRectangle(new RectangleF(boxRectangle.X, boxRectangle.Y, Math.Max(boxRectangle.Width, horizontalStep), Math.Max(boxRectangle.Height, verticalStep)));
        RectangleF tileBounds = tilePath.GetBounds(matrix);
        // Capping at twice the page size bounds the bitmap allocation when steps or matrix scale
        // are very large.
        if (tileBounds.Width > 2 * page.GetBounds().Width)
        {
            tileBounds.Width = 2 * page.GetBounds().Width;
        }
        if (tileBounds.Height > 2 * page.GetBounds().Height)
        {
            tileBounds.Height = 2 * page.GetBounds().Height;
        }
        // Moves the origin to the top-left corner: bounds at Y=100 with height 50 become Y=-150.
        RectangleF tileRectangle = new RectangleF(tileBounds.X, -tileBounds.Y - tileBounds.Height, tileBounds.Width, tileBounds.Height);
        float pointsPerInch = 72f;
        // Points are converted to pixels at 72 points per inch, so 144 points at 96 DPI gives 192
        // pixels.
        int bitmapWidth = Math.Abs((int)(tileRectangle.Width * xcl().DpiX / pointsPerInch));
        int bitmapHeight = Math.Abs((int)(tileRectangle.Height * xcl().DpiY / pointsPerInch));
        // A Bitmap cannot have a zero dimension, so tiny tiles are raised to one pixel.
        if (bitmapWidth == 0) bitmapWidth = 1;
        if (bitmapHeight == 0) bitmapHeight = 1;
        Bitmap tileBitmap = new Bitmap(bitmapWidth, bitmapHeight, PixelFormat.Format32bppArgb);
        tileBitmap.SetResolution(xcl().DpiX, xcl().DpiY);
        using (Graphics tileGraphics = Graphics.FromImage(tileBitmap))
        {
            Matrix drawMatrix = new Matrix();
            drawMatrix.Translate(-tileRectangle.X, -tileRectangle.Y);

            // Multiply prepends by default, so points pass through flippedMatrix first and then
            // the translation that moves the tile's corner to the bitmap origin.
            drawMatrix.Multiply(flippedMatrix);
            tileGraphics.SmoothingMode = SmoothingMode.HighQuality;
            tileGraphics.CompositingQuality = CompositingQuality.HighQuality;
            // Point units match the 72-per-inch conversion used to size the bitmap.
            tileGraphics.PageUnit = GraphicsUnit.Point;
            tileGraphics.Transform = drawMatrix;
            // Clearing to Color.Empty leaves every pixel at alpha 0, so uncovered parts of the
            // tile stay transparent.
            tileGraphics.Clear(Color.Empty);

            tileGraphics.SetClip(clipRectangle);
            pattern.xgo(xct().Page());
            pattern.xgr(xcd());
            // The entry removed here is written back with patternMatrix after drawing, leaving the
            // dictionary as it was for later uses of the pattern.
            patternDictionary.jqw(PdfNamedAction.b("", 12));
            pattern.xgo(tileGraphics, resources, this);
            patternDictionary.jqj(new PdfName(PdfNamedAction.b("", 12)), patternMatrix);
        }
        Matrix brushMatrix = new Matrix();
        // Scale is prepended, so bitmap pixels are first converted to the surface's page unit and
        // then moved to the tile's corner.
        brushMatrix.Translate(tileRectangle.X, tileRectangle.Y);
        brushMatrix.Scale(new PdfUnitConvertor(tileBitmap.HorizontalResolution).ConvertFromPixels(1f, PdfUnitConvertor.cmi(xcl().PageUnit))
            , new PdfUnitConvertor(tileBitmap.VerticalResolution).ConvertFromPixels(1f, PdfUnitConvertor.cmi(xcl().PageUnit)));

        TextureBrush textureBrush = new TextureBrush(tileBitmap);
        // Tile mode repeats the bitmap across the whole filled area.
        textureBrush.WrapMode = WrapMode.Tile;
        textureBrush.Transform = brushMatrix;
        fillBrush = textureBrush;
    }
    /// <summary>
    /// float.Parse uses the current culture and throws on a non-numeric operand; an empty operand
    /// array throws before parsing.
    /// </summary>
    private void SetScaleX(string[] operands)
    {
        horizontalScaling = float.Parse(operands[0]);
    }
    private void SetScaleY(string[] operands)
    {
        fontSize = float.Parse(operands[0]);
    }
    /// <summary>
    /// Strips a marker from the first operand to get the resource name and wraps the resource in a
    /// ContentElement when it is not one already. The first matching check decides whether the map
    /// is built here from the element's value and the name, or by the element itself from
    /// resources. It returns null when there are no operands, the name is absent, or neither check
    /// matches.
    /// </summary>
    private Dictionary<string, object> BuildParameterMap(string[] operands)
    {
        string elementName = null;
        ContentElement element = null;
        Dictionary<string, object> dictionary = null;
        if (operands.Length > 0)
        {
            elementName = operands[0].Replace(PdfNamedAction.b("", 15), "");
            if (resources.anel(elementName))
            {
                element = resources.anem(elementName) as ContentElement;
                if (element == null)
                {
                    element = new ContentElement(resources.anem(elementName) as PdfDictionary, elementName);
                }
                if (element.xgl() == PdfNamedAction.b("", 15))
                {
                    dictionary = new Dictionary<string, object>();
                    dictionary.Add(PdfNamedAction.b("", 15), element.xgl());
                    dictionary.Add(PdfNamedAction.b("", 15), elementName);
                    return dictionary;
                }
                if (element.xgl() == PdfNamedAction.b("", 15))
                {
                    dictionary = element.xgo(resources);
                    return dictionary;
                }
            }
        }

        return null;
    }
    private void ExecuteStateOperator(string[] operands)
    {
        if (operands.Length > 0)
        {
            // The state is saved before the element draws and restored afterwards, so transforms
            // or clips it sets on the surface do not carry over; the restore also runs when the
            // name is not found.
            GraphicsState graphicsState = xcl().Save();
            string elementName = operands[0].Replace(PdfNamedAction.b("", 11), "");
            if ((resources.anel(elementName)) == true)
            {
                ContentElement element = resources.anem(elementName) as ContentElement;
                if (element == null)
                {
                    element = new ContentElement(resources.anem(elementName) as PdfDictionary, elementName);
                }
                if (!xbx())
                {
                    element.xgm(xbv());
                }
                element.xgo(xct().Page());
                element.xgr(xcd());
                element.xgo(xcl(), resources, this);
            }

            xcl().Restore(graphicsState);
        }
    }
    /// <summary>
    /// Walks the stored operators in order, removing every character in contentChars from each name
    /// and trimming it. The first match returns BuildParameterMap's result and ends the scan, so
    /// later operators are not visited; it returns null when the list is null or nothing matches.
    /// </summary>
    internal Dictionary<string, object> ParseContentOperations()
    {
        if (contentElements != null)
        {
            string operatorName = null;
            string[] operands = null;
            foreach (ContentOperator contentOperator in contentElements)
            {
                operatorName = contentOperator.xhe();
                operands = contentOperator.xhc();
                // This runs for each visited operator before its name is checked, including the
                // one that matches.
                contentOperator.xhf();
                char[] separators = contentChars;
                for (int index = 0; index < separators.Length; index++)
                {
                    char separator = separators[index];
                    if (operatorName.Contains(separator.ToString()))
                    {
                        operatorName = operatorName.Replace(separator.ToString(), "");
                    }
                }
                if ((operatorName = operatorName.Trim()) == PdfNamedAction.b("", 2))
                {
                    return BuildParameterMap(operands);
                }
            }
        }
        return null;
    }
}
