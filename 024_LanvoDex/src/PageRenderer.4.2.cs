/*
 * Implements part of PageRenderer's content handling: choosing fill brushes for named patterns,
 * reading text scaling operands, drawing named XObjects, scanning content for XObject info and
 * turning content into a Type 3 glyph outline. SetPatternBrush finds a pattern in ParentResources
 * or resources and, depending on patternType, gets a shading brush from ColorSpaceOperator, builds
 * a HatchBrush or calls CreateTilingBrush. CreateTilingBrush draws one tile into a bitmap and
 * wraps it in a TextureBrush. The shared result is fillBrush, and each new brush's clone is stored
 * in BrushCache under the pattern name. FindXObjectInfo and BuildType3Glyph both walk
 * contentElements, and BuildType3Glyph fills in type3Graphics.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.Globalization;
using System.Threading;

internal partial class PageRenderer : IDisposable, IRenderTarget
{
    /// <summary>
    /// Replaces fillBrush with a brush for the pattern named name. When ParentResources exist,
    /// lookups use them before the page's own resources.
    /// </summary>
    private void SetPatternBrush(string name)
    {
        // Every name string in this method comes from PdfNamedAction.b with this key.
        const int key = 6;
        PdfDictionary patterns = null;
        ImageXObject pattern;

        // The old brush is disposed before the lookup, so an unknown or unusable name leaves
        // fillBrush null and nothing is cached.
        if (fillBrush != null)
        {
            fillBrush.Dispose();
            fillBrush = null;
        }

        bool hasParentResources = ParentResources != null;
        // If ParentResources hold the patterns dictionary, the page's own resources are not
        // consulted for it.
        if (hasParentResources && ParentResources.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            patterns = ParentResources.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfDictionary;
        }
        else if (resources != null && resources.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
        {
            patterns = resources.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfDictionary;
        }

        // The name counts as found if it appears directly in resources or inside the patterns
        // dictionary.
        bool found = resources != null && resources.ContainsKey(name);
        if (!found)
        {
            found = patterns != null && patterns.ContainsKey(name);
        }

        if (found)
        {
            // Whenever ParentResources exist, the pattern object comes from them, even if the name
            // was found through resources.
            if (hasParentResources)
            {
                pattern = ParentResources.GetItem(name) as ImageXObject;
            }
            else
            {
                pattern = resources.GetItem(name) as ImageXObject;
            }

            // An entry that is a PdfReference rather than an ImageXObject is resolved through
            // Target and wrapped in a new ImageXObject under the same name.
            if (pattern == null && patterns.GetItem(name) is PdfReference)
            {
                pattern = new ImageXObject((patterns.GetItem(name) as PdfReference).Target() as PdfDictionary, name);
            }

            if (pattern == null)
            {
                // Returning here also skips the caching step at the end.
                return;
            }

            // Initialize runs before the dictionary is read.
            pattern.Initialize();
            if (pattern.GetDictionary().ContainsKey(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key))))
            {
                PdfDictionary dictionary = pattern.GetDictionary();
                PdfNumber patternType = dictionary.GetItem(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key))) as PdfNumber;
                PdfNumber paintType = dictionary.GetItem(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key))) as PdfNumber;
                PdfNumber tilingType = dictionary.GetItem(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key))) as PdfNumber;

                // For patternType 2 the shading dictionary may be stored indirectly, resolved
                // through Target, or embedded directly.
                if (patternType != null && patternType.IntValue() == 2)
                {
                    PdfDictionary shading;
                    if (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) is PdfReference)
                    {
                        shading = (dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfReference).Target() as PdfDictionary;
                    }
                    else
                    {
                        shading = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfDictionary;
                    }

                    if (shading.ContainsKey(LanvoDex.Actions.PdfNamedAction.b("", key)))
                    {
                        PdfName colorSpaceName = shading.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfName;
                        if (colorSpaceName != null)
                        {
                            // The shading's color space name is passed to ResolveColorSpace as a
                            // one-element operand array, and ColorSpaceOperator then builds the
                            // brush from the shading.
                            LanvoDex.General.Render.ColorSpace.PDFColorSpace colorSpace = ResolveColorSpace(new string[] { colorSpaceName.GetName() });
                            ColorSpaceOperator shadingOperator = new ColorSpaceOperator(shading, colorSpace, false);
                            fillBrush = shadingOperator.CreateBrush(dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)));
                        }
                    }
                }
                else if (patternType != null && patternType.IntValue() == 1)
                {
                    // With patternType 1 and paintType 2, only tilingType 1 yields a brush: a
                    // DiagonalCross hatch in GetPatternColor over a fully transparent background.
                    // Any other tilingType leaves fillBrush null.
                    if (paintType != null && paintType.IntValue() == 2)
                    {
                        if (tilingType != null && tilingType.IntValue() == 1)
                        {
                            fillBrush = new HatchBrush(HatchStyle.DiagonalCross, GetPatternColor(), Color.FromArgb(0, 0, 0, 0));
                        }
                    }
                    else
                    {
                        // Any other paintType sets the pattern's kind and renders it through
                        // CreateTilingBrush, which assigns fillBrush itself.
                        pattern.SetKind(LanvoDex.Actions.PdfNamedAction.b("", key));
                        CreateTilingBrush(pattern);
                    }
                }
            }
        }

        // Only the first brush for a name is cached. A clone is stored so that disposing fillBrush
        // on a later call does not dispose the cached entry.
        if (fillBrush != null && !BrushCache.ContainsKey(name))
        {
            BrushCache.Add(name, fillBrush.Clone() as Brush);
        }
    }

    /// <summary>
    /// Draws one tile of the pattern into a 32-bit ARGB bitmap and sets fillBrush to a TextureBrush
    /// that repeats it. The bounding box and both steps must be present, while the matrix array is
    /// optional.
    /// </summary>
    private void CreateTilingBrush(ImageXObject pattern)
    {
        const int key = 13;
        PdfDictionary dictionary = pattern.GetDictionary();
        PdfArray boundingBox = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;
        PdfNumber stepX = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfNumber;
        PdfNumber stepY = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfNumber;
        PdfArray matrixArray = dictionary.GetItem(LanvoDex.Actions.PdfNamedAction.b("", key)) as PdfArray;

        RectangleF box = boundingBox.ToRectangle();
        // Y and height are negated to match the vertically flipped transform used while drawing.
        RectangleF clip = new RectangleF(box.X, -box.Y, box.Width, -box.Height);
        float horizontalStep = stepX.FloatValue();
        float verticalStep = stepY.FloatValue();
        Matrix patternMatrix = new Matrix();
        Matrix flippedMatrix = new Matrix();

        if (matrixArray != null)
        {
            patternMatrix = new Matrix(
                (matrixArray.GetItem(0) as PdfNumber).FloatValue(),
                (matrixArray.GetItem(1) as PdfNumber).FloatValue(),
                (matrixArray.GetItem(2) as PdfNumber).FloatValue(),
                (matrixArray.GetItem(3) as PdfNumber).FloatValue(),
                (matrixArray.GetItem(4) as PdfNumber).FloatValue(),
                (matrixArray.GetItem(5) as PdfNumber).FloatValue());
            // Copies the pattern matrix but negates its vertical translation, so [1 0 0 1 10 20]
            // becomes [1 0 0 1 10 -20]. Without a matrix array, both matrices stay identity.
            flippedMatrix = new Matrix(patternMatrix.Elements[0], patternMatrix.Elements[1], patternMatrix.Elements[2], patternMatrix.Elements[3], patternMatrix.Elements[4], -patternMatrix.Elements[5]);
        }

        GraphicsPath path = new GraphicsPath();
        // The tile rectangle is at least one step wide and tall. For example, box width 10 with
        // step 15 gives width 15, leaving the extra 5 units transparent.
        path.AddRectangle(new RectangleF(box.X, box.Y, Math.Max(box.Width, horizontalStep), Math.Max(box.Height, verticalStep)));
        // Bounds are measured after the pattern matrix is applied.
        RectangleF bounds = path.GetBounds(patternMatrix);

        // Each dimension is capped at twice the page size to bound the bitmap, so a width of 2000
        // on a 612-wide page becomes 1224.
        if (bounds.Width > 2f * Page.GetBounds().Width)
        {
            bounds.Width = 2f * Page.GetBounds().Width;
        }
        if (bounds.Height > 2f * Page.GetBounds().Height)
        {
            bounds.Height = 2f * Page.GetBounds().Height;
        }

        // Flips the rectangle vertically: bounds Y 10 with height 30 gives tile Y -40.
        RectangleF tile = new RectangleF(bounds.X, -bounds.Y - bounds.Height, bounds.Width, bounds.Height);
        // The cast truncates and Abs removes negative sizes. A zero result is raised to 1 because
        // Bitmap rejects zero dimensions.
        int width = Math.Abs((int)tile.Width);
        int height = Math.Abs((int)tile.Height);
        if (width == 0)
        {
            width = 1;
        }
        if (height == 0)
        {
            height = 1;
        }

        // With 72 dpi and PageUnit set to Point, one point maps to one pixel.
        float resolution = 72f;
        Bitmap bitmap = new Bitmap(width, height, PixelFormat.Format32bppArgb);
        bitmap.SetResolution(resolution, resolution);
        using (Graphics graphics = Graphics.FromImage(bitmap))
        {
            Matrix transform = new Matrix();
            // Multiply prepends flippedMatrix, so points go through flippedMatrix first and are
            // then shifted by -tile.X and -tile.Y into the bitmap.
            transform.Translate(-tile.X, -tile.Y);
            transform.Multiply(flippedMatrix);
            graphics.SmoothingMode = SmoothingMode.HighQuality;
            graphics.CompositingQuality = CompositingQuality.HighQuality;
            graphics.PageUnit = GraphicsUnit.Point;
            graphics.Transform = transform;
            // Clearing to Color.Empty makes the area outside the drawn content transparent in the
            // texture.
            graphics.Clear(Color.Empty);
            graphics.SetClip(clip);
            pattern.SetPageBounds(GetCurrentPage().GetClipBounds());
            pattern.SetRenderOptions(GetRenderOptions());
            // The entry for this key is removed only while Draw runs, and afterwards it is written
            // back from matrixArray.
            dictionary.Remove(LanvoDex.Actions.PdfNamedAction.b("", key));
            pattern.Draw(graphics, resources, this);
            dictionary.SetItem(new PdfName(LanvoDex.Actions.PdfNamedAction.b("", key)), matrixArray);
        }

        // The brush transform moves the texture back to tile.X and tile.Y, so the tiles line up
        // with the area the bitmap was cut from.
        Matrix offset = new Matrix();
        offset.Translate(tile.X, tile.Y);
        TextureBrush brush = new TextureBrush(bitmap);
        brush.WrapMode = WrapMode.Tile;
        brush.Transform = offset;
        fillBrush = brush;
    }

    /// <summary>
    /// operands[0] is parsed with the thread's current culture, and an empty array throws.
    /// </summary>
    private void SetHorizontalScaling(string[] operands)
    {
        ScaleX = float.Parse(operands[0]);
    }

    private void SetVerticalScaling(string[] operands)
    {
        ScaleY = float.Parse(operands[0]);
    }

    /// <summary>
    /// Removes the key string from the first operand to get a resource name, and wraps a plain
    /// dictionary entry in an ImageXObject. It returns a two-entry dictionary of kind and name for
    /// one kind, GetInfo's result for another, or null if there are no operands, the name is
    /// missing or neither kind matches.
    /// </summary>
    private Dictionary<string, object> GetXObjectInfo(string[] operands)
    {
        const int key = 4;
        Dictionary<string, object> result = null;

        if (operands.Length > 0)
        {
            string name = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", key), "");
            if (resources.ContainsKey(name))
            {
                ImageXObject xObject = resources.GetItem(name) as ImageXObject;
                if (xObject == null)
                {
                    xObject = new ImageXObject(resources.GetItem(name) as PdfDictionary, name);
                }

                if (xObject.GetKind() == LanvoDex.Actions.PdfNamedAction.b("", key))
                {
                    result = new Dictionary<string, object>();
                    result.Add(LanvoDex.Actions.PdfNamedAction.b("", key), xObject.GetKind());
                    result.Add(LanvoDex.Actions.PdfNamedAction.b("", key), name);
                }
                else if (xObject.GetKind() == LanvoDex.Actions.PdfNamedAction.b("", key))
                {
                    result = xObject.GetInfo(resources);
                }
            }
        }

        return result;
    }

    /// <summary>
    /// Draws the named XObject between Save and Restore, so its transform changes do not outlast
    /// the call. Empty operands do nothing.
    /// </summary>
    private void DrawXObjectByName(string[] operands)
    {
        const int key = 10;

        if (operands.Length <= 0)
        {
            return;
        }

        GraphicsState state = GetGraphics().Save();
        // Before drawing, the origin moves by -1 on X when IsSkipped is set and by -1 on Y
        // otherwise.
        if (IsSkipped)
        {
            GetGraphics().TranslateTransform(-1f, 0f);
        }
        else
        {
            GetGraphics().TranslateTransform(0f, -1f);
        }

        string name = operands[0].Replace(LanvoDex.Actions.PdfNamedAction.b("", key), "");
        if (resources.ContainsKey(name))
        {
            ImageXObject xObject = resources.GetItem(name) as ImageXObject;
            if (xObject == null)
            {
                xObject = new ImageXObject(resources.GetItem(name) as PdfDictionary, name);
            }

            // While the state is locked, the XObject keeps whatever state matrix it already has.
            if (!IsStateLocked())
            {
                xObject.SetStateMatrix(GetStateMatrix());
            }
            xObject.SetPageBounds(GetCurrentPage().GetClipBounds());
            xObject.SetRenderOptions(GetRenderOptions());
            xObject.Draw(GetGraphics(), resources, this);
        }

        GetGraphics().Restore(state);
    }

    /// <summary>
    /// Checks every content element after stripping each Delimiters character from its operator
    /// name. Each element whose trimmed name equals the key string calls GetXObjectInfo, and the
    /// last such result is returned even if it is null. Returns null if there are no content
    /// elements.
    /// </summary>
    internal Dictionary<string, object> FindXObjectInfo()
    {
        const int key = 12;
        Dictionary<string, object> result = null;

        if (contentElements == null)
        {
            return result;
        }

        foreach (ActionItem item in contentElements)
        {
            string operatorName = item.GetName();
            string[] operands = item.GetOperands();
            item.GetProperties();

            char[] delimiters = Delimiters;
            for (int index = 0; index < delimiters.Length; index++)
            {
                char delimiter = delimiters[index];
                if (operatorName.Contains(delimiter.ToString()))
                {
                    operatorName = operatorName.Replace(delimiter.ToString(), "");
                }
            }

            if (operatorName.Trim() == LanvoDex.Actions.PdfNamedAction.b("", key))
            {
                result = GetXObjectInfo(operands);
            }
        }

        return result;
    }

    /// <summary>
    /// Runs every content element through ProcessContent and, if that leaves a non-empty current
    /// path, stores the path and the elements in a new Type3FontGraphics.
    /// </summary>
    internal void BuildType3Glyph()
    {
        const int key = 9;
        CultureInfo culture = Thread.CurrentThread.CurrentCulture;
        // The invariant culture applies to culture-sensitive parsing during this run, such as
        // float.Parse in the scaling setters, and the caller's culture is restored at the end.
        Thread.CurrentThread.CurrentCulture = CultureInfo.InvariantCulture;

        if (contentElements != null)
        {
            PdfDictionary properties = null;
            foreach (ActionItem item in contentElements)
            {
                if (item.GetProperties() != null)
                {
                    properties = item.GetProperties();
                    // Current fill and stroke colors are written as ARGB integers into each
                    // element's properties before that element is processed.
                    properties.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(GetGraphicsState().GetFillColor().ToArgb()));
                    properties.SetItem(LanvoDex.Actions.PdfNamedAction.b("", key), new PdfNumber(GetGraphicsState().GetStrokeColor().ToArgb()));
                }
                ProcessContent(item);
            }

            // Only the last properties dictionary seen has these entries removed afterwards.
            if (properties != null)
            {
                properties.Remove(LanvoDex.Actions.PdfNamedAction.b("", key));
                properties.Remove(LanvoDex.Actions.PdfNamedAction.b("", key));
            }
        }

        // Closes the last figure of a non-empty path; an empty or null path leaves type3Graphics
        // unchanged.
        if (GetCurrentPath() != null && GetCurrentPath().PointCount != 0)
        {
            GetCurrentPath().CloseFigure();
            type3Graphics = new LanvoDex.General.Render.Font.Type3FontGraphics();
            type3Graphics.ContentElements = contentElements;
            type3Graphics.Type3FontData = GetCurrentPath();
        }

        Thread.CurrentThread.CurrentCulture = culture;
    }

    internal void RenderPage()
    {
        // Renders the page content with RenderContent's flag set to false.
        RenderContent(false);
    }
}
